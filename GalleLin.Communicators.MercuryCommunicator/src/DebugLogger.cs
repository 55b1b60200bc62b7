using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Detail of the controller debug logs (setting DebugLoggerDetail).
    /// </summary>
    public enum LogDetailEnum
    {
        /// <summary>No output.</summary>
        None = 0,
        /// <summary>Text lines and one line per command or reply.</summary>
        Simple = 1,
        /// <summary>Records on one line each.</summary>
        Medium = 2,
        /// <summary>Records one field per line.</summary>
        Full = 3,
        /// <summary>As Full, plus the record bytes.</summary>
        Huge = 4,
    }

    /// <summary>
    /// Debug log of one controller, written to the file the DebugLoggerNameTemplate setting names
    /// ({0} the controller name, {1} its SCP). Only controllers listed in DebugControllerNames (by
    /// name or SCP) are logged. The static Write methods find the log by SCP.
    /// </summary>
    internal sealed class DebugLogger
    {
        private static readonly ConcurrentDictionary<short, DebugLogger> _loggers = new ConcurrentDictionary<short, DebugLogger>();

        private readonly object _sync = new object();
        private readonly short _scp;
        private readonly string _name;

        public DebugLogger(short scp, string name)
        {
            _scp = scp;
            _name = name;
            _loggers[scp] = this;
        }

        private string FileName
        {
            get
            {
                string template = CommunicatorSettings.Default.DebugLoggerNameTemplate;
                return string.IsNullOrEmpty(template) ? null : string.Format(template, _name, _scp);
            }
        }

        private bool Enabled
        {
            get
            {
                string names = CommunicatorSettings.Default.DebugControllerNames;
                if (string.IsNullOrEmpty(names) || CommunicatorSettings.Default.DebugLoggerDetail == LogDetailEnum.None)
                {
                    return false;
                }

                return names.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => n.Trim())
                    .Any(n => string.Equals(n, _name, StringComparison.OrdinalIgnoreCase) || n == _scp.ToString());
            }
        }

        /// <summary>
        /// Deletes the log file.
        /// </summary>
        public void Clear()
        {
            lock (_sync)
            {
                string fileName = FileName;
                try
                {
                    if (fileName != null && File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private void _Write(string text)
        {
            if (!Enabled)
            {
                return;
            }

            lock (_sync)
            {
                string fileName = FileName;
                if (fileName == null)
                {
                    return;
                }

                try
                {
                    // A log over the size limit starts again from empty.
                    long maxSize = CommunicatorSettings.Default.DebugLogMaxSize;
                    if (maxSize > 0 && File.Exists(fileName) && new FileInfo(fileName).Length > maxSize)
                    {
                        File.Delete(fileName);
                    }

                    File.AppendAllText(fileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {text}{Environment.NewLine}");
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Writes the text to the log of the SCP.
        /// </summary>
        public static void Write(string text, short scp)
        {
            if (_loggers.TryGetValue(scp, out DebugLogger logger))
            {
                logger._Write(text);
            }
        }

        /// <summary>
        /// Writes the text to the log of every controller.
        /// </summary>
        public static void Write(string text)
        {
            foreach (DebugLogger logger in _loggers.Values)
            {
                logger._Write(text);
            }
        }

        public static void Write(ref SCP_REPLY reply)
        {
            if (_loggers.TryGetValue((short)reply.nSCPNumber, out DebugLogger logger) && logger.Enabled)
            {
                logger._Write(_Format($"Reply {reply.type}", reply, MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref reply, 1))));
            }
        }

        public static void Write(ref SCP_CMND cmnd, short scp, int sequenceNumber)
        {
            if (_loggers.TryGetValue(scp, out DebugLogger logger) && logger.Enabled)
            {
                logger._Write(_Format($"Send {cmnd.command} tag({sequenceNumber})", cmnd, MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1))));
            }
        }

        private static string _Format(string title, object record, ReadOnlySpan<byte> bytes)
        {
            var text = new StringBuilder(title);
            switch (CommunicatorSettings.Default.DebugLoggerDetail)
            {
                case LogDetailEnum.Medium:
                    int fieldNo = 0;
                    text.Append(' ');
                    DebugLogHelper.AppendShort(text, record, ref fieldNo);
                    break;
                case LogDetailEnum.Full:
                    text.AppendLine();
                    DebugLogHelper.Append(text, record);
                    break;
                case LogDetailEnum.Huge:
                    text.AppendLine();
                    DebugLogHelper.Append(text, record);
                    text.Append(Convert.ToHexString(bytes));
                    break;
            }

            return text.ToString();
        }
    }
}
