/*
 * Writes timestamped import messages to a log file that is created on the first write and reused
 * for every later write through the same instance. Any failure is caught and sent to the injected
 * logger, so import code can call Write without guarding it.
 */
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class ImportLogger : IImportLogger
    {
        private readonly ILogger<ImportLogger> logger;
        private readonly IFilesHelper filesHelper;

        public ImportLogger(ILogger<ImportLogger> logger, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.ImportLogPath = string.Empty;
            this.filesHelper = filesHelper;
        }

        /// <summary>
        /// Empty until the first Write sets it; it can also be set before then to choose the file.
        /// </summary>
        public string ImportLogPath { get; set; }

        public Task Write(string message, params object[] args) => Write(message, LogLevel.Information, args);


        public async Task Write(string message, LogLevel entryType, params object[] args)
        {
            try
            {
                // Creates an empty temp file, then moves it under a fresh directory from
                // filesHelper, keeping its file name; if the move fails, the path still names the
                // original temp file.
                if (string.IsNullOrEmpty(this.ImportLogPath))
                {
                    this.ImportLogPath = Path.GetTempFileName();
                    var newPath = Path.Combine(filesHelper.CreateTempDirectory(), Path.GetFileName(this.ImportLogPath));
                    filesHelper.MoveFile(this.ImportLogPath, newPath);
                    this.ImportLogPath = newPath;
                }

                using (var file = File.AppendText(ImportLogPath))
                {
                    // Pads the timestamp to 22 characters and the level to 11 so the columns line
                    // up between lines.
                    message = $"{DateTime.Now.ToString("G").PadRight(22)} | {entryType.ToString().PadRight(11)} | {message}";
                    // Formats only after the prefix is added, so literal braces in the message
                    // without matching args throw a FormatException, which the catch below
                    // handles.
                    await file.WriteLineAsync(string.Format(message, args));
                    file.Close();
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{Helpers.GetMethodFullName(this, "Write")}(); File Logger can't write message '{message}' to {ImportLogPath}");
            }
        }
    }
}
