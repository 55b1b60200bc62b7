// Stand-in for the Mercury SCP driver library that the Mercury communicator (GalleLin.Communicators.MercuryCommunicator) drives through its
// Driver class. No controller is attached: the stand-in keeps, per SCP, what the commands it was sent
// set up (channel, attachment, time offset, card database, reader modes, relays) and answers as the
// controller would: a connected SCP reports its communication status, acknowledges each command with
// the sequence number it came with, reports its identity on a status request and logs the
// transactions a reader-mode or relay command causes.
using System.Buffers.Binary;
using System.Text;
using static MercuryScpDriver.ScpLayout;

namespace MercuryScpDriver
{
    /// <summary>
    /// A command as the driver received it: the SCP it was for, its code, its sequence number and the
    /// bytes of its record (for a text command, the text).
    /// </summary>
    public sealed record ReceivedCommand(int Scp, int Command, int SequenceNumber, byte[] Record);

    public static class ScpDriver
    {
        private sealed class Scp
        {
            public int Address;
            public string CommString = string.Empty;
            public int Channel = -1;
            public bool Online;
            public int GmtOffset;
            public int MaxCards;
            public readonly HashSet<long> Cards = new();
            public readonly Dictionary<int, short> AcrModes = new();
        }

        private static readonly object sync = new();
        private static readonly Dictionary<int, short> channels = new();
        private static readonly Dictionary<int, Scp> scps = new();
        private static readonly List<(int Channel, byte[] Reply)> replies = new();
        private static readonly List<ReceivedCommand> received = new();
        private static int serialNumber;
        private static int logLevel = 6;
        private static string? logFile;

        public static Version Version => typeof(ScpDriver).Assembly.GetName().Version ?? new Version(1, 0);

        /// <summary>
        /// Takes one command record (SCP_CMND) for the SCP; false when the driver cannot carry it out
        /// (unknown channel or SCP, record out of range of what was configured).
        /// </summary>
        public static bool Command(int scp, int sequenceNumber, ReadOnlySpan<byte> command)
        {
            int code = BinaryPrimitives.ReadInt32LittleEndian(command.Slice(CommandCode));
            ReadOnlySpan<byte> rec = command.Slice(CommandRecord);
            lock (sync)
            {
                received.Add(new ReceivedCommand(scp, code, sequenceNumber, rec.ToArray()));
                Log($"command {code} scp {scp} seq {sequenceNumber}");
                switch (code)
                {
                    case CmdSystem:
                    case CmdShutdown:
                        channels.Clear();
                        scps.Clear();
                        replies.Clear();
                        return true;
                    case CmdCreateChannel:
                        return channels.TryAdd(Short(rec, ChannelId), Short(rec, ChannelType));
                    case CmdDeleteChannel:
                        {
                            // The replies still waiting on a deleted channel go with it.
                            int channel = Short(rec, ChannelId);
                            replies.RemoveAll(r => r.Channel == channel);
                            return channels.Remove(channel);
                        }
                    case CmdCreateScp:
                        {
                            int id = Short(rec, NewScpId);
                            if (!scps.TryGetValue(id, out var created))
                            {
                                created = new Scp();
                                scps[id] = created;
                            }
                            created.Address = Short(rec, NewScpAddress);
                            created.CommString = Encoding.ASCII.GetString(rec.Slice(NewScpCommString, 32)).TrimEnd('\0');
                            return true;
                        }
                    case CmdDeleteScp:
                        {
                            int id = Short(rec, DeleteScpId);
                            if (!scps.Remove(id, out var deleted))
                                return false;
                            if (deleted.Online)
                                AddComm(id, deleted, CommFailed, CommDeleted);
                            return true;
                        }
                    case CmdAttachScp:
                        {
                            int id = Short(rec, AttachScpId);
                            int channel = Short(rec, AttachChannelId);
                            if (!scps.TryGetValue(id, out var attached) || !channels.ContainsKey(channel))
                                return false;
                            attached.Channel = channel;
                            attached.Online = true;
                            AddComm(id, attached, CommOk, CommNoError);
                            return true;
                        }
                    case CmdDetachScp:
                        {
                            int id = Short(rec, AttachScpId);
                            if (!scps.TryGetValue(id, out var detached))
                                return false;
                            if (detached.Online)
                                AddComm(id, detached, CommFailed, CommDetached);
                            detached.Online = false;
                            detached.Channel = -1;
                            return true;
                        }
                }

                if (!scps.TryGetValue(scp, out var target))
                    return false;
                // The configuration sent before the SCP is attached is kept by the driver; only a
                // connected controller answers.
                switch (code)
                {
                    case CmdScpSpecification:
                        target.GmtOffset = BinaryPrimitives.ReadInt32LittleEndian(rec.Slice(ScpSpecGmtOffset));
                        break;
                    case CmdAccessDatabaseSpec:
                        target.MaxCards = BinaryPrimitives.ReadInt32LittleEndian(rec.Slice(AdbsCards));
                        break;
                }
                if (!target.Online)
                    return true;

                int status = StatusOk;
                short acr = 0, mode = 0, cp = 0, cpCommand = 0;
                switch (code)
                {
                    case CmdAcrMode:
                        acr = Short(rec, AcrModeAcr);
                        mode = Short(rec, AcrModeMode);
                        if (acr < 0 || acr >= 64 || mode < 0 || mode > 27)
                            status = StatusNak;
                        break;
                    case CmdControlPoint:
                        cp = Short(rec, CpCtlCp);
                        cpCommand = Short(rec, CpCtlCommand);
                        if (cp < 0 || cp >= 512)
                            status = StatusNak;
                        break;
                    case CmdCardAdd:
                    case CmdCardAddDT:
                        target.Cards.Add(BinaryPrimitives.ReadInt64LittleEndian(rec.Slice(CardAddNumber)));
                        break;
                    case CmdCardDelete:
                        target.Cards.Remove(BinaryPrimitives.ReadInt64LittleEndian(rec.Slice(CardDeleteNumber)));
                        break;
                }

                byte[] reply = NewReply(ReplyCommandStatus, scp, 8);
                Put32(reply, ReplyRecord, status);
                Put32(reply, ReplyRecord + 4, sequenceNumber);
                replies.Add((target.Channel, reply));
                if (status != StatusOk)
                    return true;

                switch (code)
                {
                    case CmdScpStatusRequest:
                        {
                            byte[] id = NewReply(ReplyIdReport, scp, 52);
                            Put16(id, ReplyRecord + IdScpId, (short)scp);
                            Put16(id, ReplyRecord + IdDeviceVer, 1);
                            Put32(id, ReplyRecord + IdSerialNumber, target.Address);
                            Put32(id, ReplyRecord + IdESec, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                            Put32(id, ReplyRecord + IdDbMax, target.MaxCards);
                            Put32(id, ReplyRecord + IdDbActive, target.Cards.Count);
                            replies.Add((target.Channel, id));
                            break;
                        }
                    case CmdAcrMode:
                        // Only the reader modes proper (1 disabled .. 8 card or PIN) are reported, and
                        // only when they change; 0 clears the reader and higher codes set flags.
                        if (mode >= 1 && mode <= 8 && (!target.AcrModes.TryGetValue(acr, out var old) || old != mode))
                        {
                            target.AcrModes[acr] = mode;
                            AddTransaction(scp, target, SourceAcr, acr, TranTypeAcr, mode, 0);
                        }
                        break;
                    case CmdControlPoint:
                        {
                            short cos = cpCommand == ControlPointOff || cpCommand == ControlPointDeactivate ? CoSSecure : CoSActive;
                            AddTransaction(scp, target, SourceControlPoint, cp, TranTypeCoS, cos, cos);
                            break;
                        }
                }
                return true;
            }
        }

        /// <summary>
        /// A text command: "&lt;code&gt; &lt;scp&gt; ... &quot;&lt;file&gt;&quot;". Accepted when the SCP is
        /// connected and the quoted file exists.
        /// </summary>
        public static bool TextCommand(string text)
        {
            string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || !int.TryParse(parts[0], out int code) || !int.TryParse(parts[1], out int scp))
                return false;
            int first = text.IndexOf('"');
            int last = text.LastIndexOf('"');
            string file = first >= 0 && last > first ? text.Substring(first + 1, last - first - 1) : parts[^1];
            lock (sync)
            {
                received.Add(new ReceivedCommand(scp, code, 0, Encoding.UTF8.GetBytes(text)));
                Log($"text command {text}");
                return scps.TryGetValue(scp, out var target) && target.Online && File.Exists(file);
            }
        }

        /// <summary>
        /// Takes the oldest waiting reply into the caller's SCP_REPLY; channel 0 reads every channel.
        /// False when none is waiting.
        /// </summary>
        public static bool Reply(int channel, Span<byte> reply)
        {
            lock (sync)
            {
                int index = replies.FindIndex(r => channel == 0 || r.Channel == channel);
                if (index < 0)
                    return false;
                byte[] data = replies[index].Reply;
                replies.RemoveAt(index);
                reply.Clear();
                data.AsSpan(0, Math.Min(data.Length, reply.Length)).CopyTo(reply);
                return true;
            }
        }

        /// <summary>
        /// Controller time (seconds since 1970, UTC) as the SCP's local time, by the GMT offset its
        /// specification gave.
        /// </summary>
        public static int LocalTime(int scp, int time)
        {
            lock (sync)
            {
                return scps.TryGetValue(scp, out var target) ? time - target.GmtOffset : time;
            }
        }

        /// <summary>
        /// 1 while an SCP on the channel is connected, else 0.
        /// </summary>
        public static int ChannelState(int channel)
        {
            lock (sync)
            {
                return scps.Values.Any(s => s.Online && s.Channel == channel) ? 1 : 0;
            }
        }

        /// <summary>
        /// Driver log: lines at level Info (2) go to the file when the level allows them.
        /// </summary>
        public static void LogFile(int level, string fileName)
        {
            lock (sync)
            {
                logLevel = level;
                logFile = fileName;
            }
        }

        /// <summary>
        /// The commands received so far, oldest first.
        /// </summary>
        public static ReceivedCommand[] Received()
        {
            lock (sync)
            {
                return received.ToArray();
            }
        }

        private static void AddComm(int id, Scp scp, int status, int error)
        {
            byte[] reply = NewReply(ReplyCommStatus, id, 8);
            Put32(reply, ReplyRecord, status);
            Put32(reply, ReplyRecord + 4, error);
            replies.Add((scp.Channel, reply));
        }

        private static void AddTransaction(int id, Scp scp, short sourceType, short sourceNumber, short tranType, short tranCode, short cosStatus)
        {
            byte[] reply = NewReply(ReplyTransaction, id, 32);
            Put32(reply, ReplyRecord + TranSerNum, ++serialNumber);
            Put32(reply, ReplyRecord + TranTime, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Put16(reply, ReplyRecord + TranSourceType, sourceType);
            Put16(reply, ReplyRecord + TranSourceNumber, sourceNumber);
            Put16(reply, ReplyRecord + TranType, tranType);
            Put16(reply, ReplyRecord + TranCode, tranCode);
            Put16(reply, ReplyRecord + TranArg, cosStatus);
            replies.Add((scp.Channel, reply));
        }

        private static byte[] NewReply(int type, int scp, int recordSize)
        {
            byte[] reply = new byte[ReplyRecord + recordSize];
            Put32(reply, ReplyType, type);
            Put32(reply, ReplyScp, scp);
            return reply;
        }

        private static short Short(ReadOnlySpan<byte> rec, int offset) => BinaryPrimitives.ReadInt16LittleEndian(rec.Slice(offset));

        private static void Put16(byte[] buffer, int offset, short value) => BinaryPrimitives.WriteInt16LittleEndian(buffer.AsSpan(offset), value);

        private static void Put32(byte[] buffer, int offset, int value) => BinaryPrimitives.WriteInt32LittleEndian(buffer.AsSpan(offset), value);

        private static void Log(string line)
        {
            if (logFile == null || logLevel > 2)
                return;
            try
            {
                File.AppendAllText(logFile, $"{DateTime.Now:O} {line}{Environment.NewLine}");
            }
            catch (IOException)
            {
            }
        }
    }
}
