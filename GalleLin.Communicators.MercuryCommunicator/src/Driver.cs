using System;
using System.Runtime.InteropServices;
using System.Threading;
using MercuryScpDriver;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Calls into the SCP driver library. Records are handed over as their bytes, in the layout of
    /// ScpStructs. A command sent with a parent tag gets a child tag whose ID is the command's
    /// sequence number, so the controller's command status reply (SCPReplyCmndStatus) finds it
    /// through Tag.Check.
    /// </summary>
    internal static class Driver
    {
        /// <summary>
        /// Last sequence number given out; sequence numbers are positive.
        /// </summary>
        private static int _lastSequenceNumber = 0;

        /// <summary>
        /// A driver-wide command (system start, shutdown) that names no SCP.
        /// </summary>
        public static bool Command(ref SCP_CMND cmnd)
        {
            return Command(ref cmnd, -1);
        }

        /// <summary>
        /// Sends the command without a tag; false when the driver refuses it.
        /// </summary>
        public static bool Command(ref SCP_CMND cmnd, short scp)
        {
            DebugLogger.Write(ref cmnd, scp, 0);
            return ScpDriver.Command(scp, 0, MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1)));
        }

        /// <summary>
        /// Sends the command as a new child of parentTag and returns that child; null when the
        /// driver refuses the command, the child then being marked failed.
        /// </summary>
        public static Tag Command(ref SCP_CMND cmnd, short scp, Tag parentTag)
        {
            int sequenceNumber = Interlocked.Increment(ref _lastSequenceNumber) & int.MaxValue;
            if (sequenceNumber == 0)
            {
                sequenceNumber = Interlocked.Increment(ref _lastSequenceNumber) & int.MaxValue;
            }

            // The child is added before sending, so a reply that comes back at once finds it.
            Tag tag = parentTag.AddChild(sequenceNumber);
            tag.Command = cmnd.command;

            DebugLogger.Write(ref cmnd, scp, sequenceNumber);
            if (!ScpDriver.Command(scp, sequenceNumber, MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1))))
            {
                tag.Status = CommandStatus.Failed;
                return null;
            }

            return tag;
        }

        /// <summary>
        /// A command given as text, e.g. a firmware download: "206 &lt;scp&gt; &quot;&lt;file&gt;&quot;".
        /// </summary>
        public static bool Command(string command)
        {
            DebugLogger.Write("Send " + command);
            return ScpDriver.TextCommand(command);
        }

        /// <summary>
        /// Reads the next reply of the channel (0 for all channels) into reply; false when none is
        /// waiting.
        /// </summary>
        public static bool ReplyChannel(int channel, ref SCP_REPLY reply)
        {
            return ScpDriver.Reply(channel, MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref reply, 1)));
        }

        /// <summary>
        /// Converts a controller time stamp to the SCP's local time (seconds since 1970).
        /// </summary>
        public static int GetLocalTime(int scp, int time)
        {
            return ScpDriver.LocalTime(scp, time);
        }

        public static DriverState GetDriverState(short channel)
        {
            return (DriverState)ScpDriver.ChannelState(channel);
        }

        public static ScpVersion GetVersion()
        {
            Version version = ScpDriver.Version;
            return new ScpVersion
            {
                ProductMajor = version.Major,
                ProductMinor = version.Minor,
                BuildNumber = version.Build,
                RevisionNumber = version.Revision
            };
        }

        public static void LogSetFile(LogLevel level, string fileName)
        {
            ScpDriver.LogFile((int)level, fileName);
        }
    }
}
