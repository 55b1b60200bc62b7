/*
 * Each Write method sends errors and warnings to the shared logger, then calls WriteFile.
 * WriteFile checks the LogDetail flags and appends one timestamped line. Clear and every append of
 * one instance hold the same lock, so a delete never runs in the middle of a write.
 */
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Per-controller log. Errors and warnings always go to the communicator's logger, tagged with
    /// the controller. Each entry is also appended to AssaAbloyDebug/Dsr_&lt;id&gt;.log beside the
    /// program while the LogDetail setting has its bit: Error for errors and warnings, Event for
    /// events, Command for the download summaries. The file starts afresh on each new controller.
    /// </summary>
    internal class DebugLogger
    {
        /// <summary>
        /// The controller whose ID names the file and whose Name and ID tag each logger message.
        /// FilePath is worked out again on every use.
        /// </summary>
        private readonly Dsr _dsr;
        private readonly object _fileLock = new object();

        public DebugLogger(Dsr dsr)
        {
            _dsr = dsr;
        }

        private string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AssaAbloyDebug", $"Dsr_{_dsr.ID}.log");

        /// <summary>
        /// Deleting a missing file is no error. A missing directory raises
        /// DirectoryNotFoundException, which is an IOException, so it is swallowed too, as is a
        /// file held open elsewhere.
        /// </summary>
        public void Clear()
        {
            lock (_fileLock)
            {
                try
                {
                    File.Delete(FilePath);
                }
                catch (IOException)
                {
                }
            }
        }

        public void WriteError(string format, params object[] args)
        {
            // The "Dsr name:id:" prefix becomes part of the message template, and the same args
            // fill its placeholders.
            Settings.Default.Logger?.LogError($"Dsr {_dsr.Name}:{_dsr.ID}: {format}", args);
            WriteFile(LogDetailEnum.Error, "ERROR", null, format, args);
        }

        public void WriteError(string format, Exception ex, params object[] args)
        {
            Settings.Default.Logger?.LogError(ex, $"Dsr {_dsr.Name}:{_dsr.ID}: {format}", args);
            WriteFile(LogDetailEnum.Error, "ERROR", ex, format, args);
        }

        public void WriteWarning(string format, params object[] args)
        {
            Settings.Default.Logger?.LogWarning($"Dsr {_dsr.Name}:{_dsr.ID}: {format}", args);
            WriteFile(LogDetailEnum.Error, "WARNING", null, format, args);
        }

        public void WriteWarning(string format, Exception ex, params object[] args)
        {
            Settings.Default.Logger?.LogWarning(ex, $"Dsr {_dsr.Name}:{_dsr.ID}: {format}", args);
            WriteFile(LogDetailEnum.Error, "WARNING", ex, format, args);
        }

        public void WriteEvent(string format, params object[] args)
        {
            WriteFile(LogDetailEnum.Event, "EVENT", null, format, args);
        }

        public void WriteInfo(string format, params object[] args)
        {
            WriteFile(LogDetailEnum.Command, "INFO", null, format, args);
        }

        private void WriteFile(LogDetailEnum detail, string level, Exception ex, string format, object[] args)
        {
            // With only Event set in LogDetail, WriteError still reaches the logger but writes
            // nothing to the file.
            if ((Settings.Default.LogDetail & detail) == 0)
            {
                return;
            }
            // With no args, the format is written as it stands, so braces in it cannot make
            // string.Format throw. "Controller {0}" with 7 gives "… ERROR Controller 7". An
            // exception is added in its ToString form, stack trace included.
            var text = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {(args.Length == 0 ? format : string.Format(format, args))}{(ex != null ? " " + ex : "")}\n";
            lock (_fileLock)
            {
                // Creates AssaAbloyDebug on the first write and does nothing once it exists.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.AppendAllText(FilePath, text);
            }
        }
    }
}
