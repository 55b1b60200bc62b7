/*
 * Caches the historical-log archiving settings for a settings screen and passes loading, saving,
 * downloading and deleting of archive files to injected services. PreLoadCache fetches the
 * settings object once and reuses it on later calls, but refreshes the file list every time. Save
 * writes that same cached object back. Both wrap their work in a LongTask start/finish pair and
 * report failures through HttpExceptionParcer instead of throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public class HistoricalLogSettingsCache : CacheBase
    {
        private readonly IHistoricalLogSettings historicalLogSettings;
        private readonly IFileUploader fileUploader;
        /// <summary>
        /// Null until the first successful PreLoadCache; Save expects it to have been loaded by
        /// then.
        /// </summary>
        private HistoricalLogArchivingSettings HistoricalLogArchivingSettings;

        public HistoricalLogSettingsCache(GlobalData globalData, IHistoricalLogSettings historicalLogSettings, IFileUploader fileUploader) : base(globalData) {
            this.historicalLogSettings = historicalLogSettings;
            this.fileUploader = fileUploader;
        }

        public async Task PreLoadCache(ITreeForm form) {
            // Returns before any long task starts when the form is not showing a
            // HistoricalLogSettings control.
            if (!(((ContentControl)form.ContentHolder).Content is HistoricalLogSettings control))
                return;

            form.LongTask.Start(LongTaskType.LoadHistoricalLogFiles);
            try {
                if (HistoricalLogArchivingSettings == null) {
                    HistoricalLogArchivingSettings = await historicalLogSettings.Get();
                    // Ending and then reopening the edit right after loading makes the server
                    // values the baseline for later edits.
                    HistoricalLogArchivingSettings.EndEdit();
                    HistoricalLogArchivingSettings.BeginEdit();
                }
                control.HistoricalLogArchivingSettings = HistoricalLogArchivingSettings;
                var res = await historicalLogSettings.GetArchivingFilesList();
                control.FilesList.Source = new ObservableCollection<HistoricalLogFile>(res);
            }
            catch (Exception ex) {
                // Finish runs here on failure and at the end on success; the early return keeps it
                // from running twice.
                form.LongTask.Finish(LongTaskType.LoadHistoricalLogFiles);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }
            form.LongTask.Finish(LongTaskType.LoadHistoricalLogFiles);
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data) {
            form.LongTask.Start(LongTaskType.UpdateHistoricalLogArchivingSettings);
            try {
                // Sends the shared cached object that the control edits, not a separate copy.
                await historicalLogSettings.Save(HistoricalLogArchivingSettings);
            }
            catch (Exception ex) {
                form.LongTask.Finish(LongTaskType.UpdateHistoricalLogArchivingSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            // Resets the edit baseline only after a successful save, so a failed save leaves the
            // edits pending.
            HistoricalLogArchivingSettings.EndEdit();
            HistoricalLogArchivingSettings.BeginEdit();
            form.LongTask.Finish(LongTaskType.UpdateHistoricalLogArchivingSettings);
            return true;
        }

        public Task DownloadFile(string FileName, string SaveAsFileName)
        {
            try
            {
                // Exceptions thrown while starting the call reach the caller unchanged; faults
                // inside the returned task are not seen here.
                return fileUploader.DownloadFile(FileName, DownloadFileType.HistoricalLogArchive, SaveAsFileName);
            }
            catch
            {
                throw;
            }
        }

        public Task<bool> DeleteFile(HistoricalLogFile FileName)
        {
            try
            {
                return historicalLogSettings.DeleteFile(FileName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Keys that pair each LongTask Start with its matching Finish.
        /// </summary>
        private enum LongTaskType {
            UpdateHistoricalLogArchivingSettings,
            LoadHistoricalLogFiles,
            DownloadFile,
        }
    }
}
