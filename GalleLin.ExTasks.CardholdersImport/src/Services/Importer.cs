using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Models;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ExTasks.CardholdersImport.Services
{
    /// <summary>
    /// Imports one hot-folder file through the shared cardholder import task with the auto import
    /// settings, then moves the file to the complete folder (or deletes it when none is set).
    /// </summary>
    public class Importer : IImporter
    {
        private readonly ILoggerAdapter<Importer> logger;
        private readonly IConfigReader configReader;
        private readonly ICardholderImportBackgroundTask importTask;
        private readonly IImportLogger importLogger;
        private readonly IFilesHelper filesHelper;

        private int CustomerID;
        private IModulesHolder ModulesHolder;
        private ImportConfig config;

        public Importer(ILoggerAdapter<Importer> logger, IConfigReader configReader, ICardholderImportBackgroundTask importTask, IImportLogger importLogger, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.configReader = configReader;
            this.importTask = importTask;
            this.importLogger = importLogger;
            this.filesHelper = filesHelper;
        }

        public async Task ConfigureImport(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder, CancellationToken token)
        {
            this.CustomerID = CustomerID;
            this.ModulesHolder = ModulesHolder;
            config = await configReader.ReadConfig(DatabaseName, token).ConfigureAwait(false);
        }

        public async Task ImportCardholdersAsync(string fileName, CancellationToken token)
        {
            try
            {
                // A file renamed or removed after it was queued is skipped.
                if (!File.Exists(fileName) || !config.IsTaskEnabled)
                    return;
                // The log goes to the log folder when logging is on, else to a temporary file.
                importLogger.ImportLogPath = config.AllowLogging && Directory.Exists(config.LogFolder)
                    ? Path.Combine(config.LogFolder, $"{Path.GetFileName(fileName)}.{DateTime.Now:yyyyMMddHHmmss}.log")
                    : string.Empty;
                // The import logger is always passed, so the import task leaves the file in place.
                await importTask.CardholderImportStart(CustomerID, null, config.FileType, config.ImportRules, config.HeaderIncluded, fileName,
                    config.FieldMaps, config.ImportNewDropDownEntries, config.DontReplaceAccessLevel, importLogger, ModulesHolder.SendEvent, config.AssignToTenant).ConfigureAwait(false);
                if (!config.AllowLogging)
                    filesHelper.DeleteFile(importLogger.ImportLogPath);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "ImportCardholdersAsync")}({fileName})");
            }
            finally
            {
                if (File.Exists(fileName))
                {
                    if (Directory.Exists(config.CompleteFolder))
                        filesHelper.MoveFile(fileName, Path.Combine(config.CompleteFolder, Path.GetFileName(fileName)));
                    else
                        filesHelper.DeleteFile(fileName);
                }
            }
        }
    }
}
