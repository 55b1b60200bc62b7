/*
 * Loads and deletes recordings of MGI cameras for a tree form, writing loaded records into the
 * camera's own Records collection. Both the paged load and the delete first ask the helper whether
 * the camera is reached through a proxy, then call the helper with either the proxy's token and
 * server address or the camera's own token and a null address. The grouped token that the proxy
 * check needs is read from the CCTV settings at most once per successful lookup and kept in this
 * instance. Each request is wrapped in a Start/Finish pair on the form's long task, and errors are
 * shown in the form's content holder instead of being thrown.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public class MgiRecordsCache : CacheBase
    {
        private enum LongTaskType
        {
            LoadRecords,
            DeleteRecord
        }

        private readonly ILoggerAdapter<MgiRecordsCache> logger;
        private readonly IMgiHelper mgiHelper;

        /// <summary>
        /// Empty until a proxy check first needs it; if the settings give no token it stays empty,
        /// so the next check asks the settings again.
        /// </summary>
        private string GroupedToken = string.Empty;

        public MgiRecordsCache(GlobalData globalData, ILoggerAdapter<MgiRecordsCache> logger, IMgiHelper mgiHelper) : base(globalData)
        {
            this.logger = logger;
            this.mgiHelper = mgiHelper;
            // The helper gets a new server address object here, before any request is made through
            // it.
            this.mgiHelper.ServerAddress = new MgiServerAddress();
        }

        /// <summary>
        /// Adds one page of records starting at offset; returns true only when at least one record
        /// was added, so false also means there is no further page.
        /// </summary>
        public async Task<bool> GetRecords(ITreeForm form, IBaseClass data, int offset)
        {
            if (form.ContentHolder.Content is not MGIRecords control) return false;

            logger.LogInformation(this.GetFullName(), []);

            if (data is not CctvCamera camera || camera.CCTVType != CCTVType.MGI) return false;
            // The collection is created before the ID check, so a camera with ID int.MaxValue
            // still ends up with an empty list but no request is sent.
            camera.Records ??= [];
            if (camera.ID == int.MaxValue) return false;

            form.LongTask.Start(LongTaskType.LoadRecords);

            try
            {
                // The callback fills GroupedToken lazily and reuses it, so later loads and deletes
                // skip the settings lookup.
                var proxyCamera = await mgiHelper.IsProxyCameraAsync(new CameraData { AllToken = camera.MGICamera?.AllToken ?? string.Empty, Name = camera.MGICamera?.Name ?? string.Empty }, async (c) =>
                {
                    if (string.IsNullOrEmpty(GroupedToken))
                    {
                        var cctvSettings = await App.Current.serviceProvider!.GetRequiredService<ICctvSettings>().Get(form.ContentHolder, form, c);
                        GroupedToken = cctvSettings?.Mgi?.GroupedToken ?? string.Empty;
                    }

                    return GroupedToken;
                });

                IEnumerable<Record> records;
                // If either the proxy address or the proxy token is empty, the camera is queried
                // directly with its own token and a null address.
                if (string.IsNullOrEmpty(proxyCamera.ServerAddress) || string.IsNullOrEmpty(proxyCamera.AllToken))
                {
                    records = await mgiHelper.GetRecords(camera.MGICamera?.AllToken ?? string.Empty, null, control.SearchTimeFrom, control.SearchTimeTo, offset);
                }
                else
                {
                    records = await mgiHelper.GetRecords(proxyCamera.AllToken, proxyCamera.ServerAddress, control.SearchTimeFrom, control.SearchTimeTo, offset);
                }

                // An empty page leaves the collection as it was and still finishes the long task.
                if (!records.Any())
                {
                    form.LongTask.Finish(LongTaskType.LoadRecords);
                    return false;
                }

                // Records are appended, so pages loaded earlier stay in the list; the caller's
                // offset decides which page comes next.
                foreach (var record in records)
                {
                    camera.Records.Add(new MgiRecord(record));
                }

                form.LongTask.Finish(LongTaskType.LoadRecords);

                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadRecords);

                // The exception is reported in the content holder and swallowed, so callers only
                // see false.
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }

        /// <summary>
        /// Asks for confirmation first; any answer but Yes returns false with no request. A
        /// successful delete leaves camera.Records unchanged.
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, CctvCamera camera, long ID)
        {
            var result = ThemedMessageBox.Show("Record deleting...", "Do you really want to delete selected record?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            if (result != MessageBoxResult.Yes) return false;

            form.LongTask.Start(LongTaskType.DeleteRecord);
            try
            {
                var proxyCamera = await mgiHelper.IsProxyCameraAsync(new CameraData { AllToken = camera.MGICamera?.AllToken ?? string.Empty, Name = camera.MGICamera?.Name ?? string.Empty }, async (c) =>
                {
                    if (string.IsNullOrEmpty(GroupedToken))
                    {
                        var cctvSettings = await App.Current.serviceProvider!.GetRequiredService<ICctvSettings>().Get(form.ContentHolder, form, c);
                        GroupedToken = cctvSettings?.Mgi?.GroupedToken ?? string.Empty;
                    }

                    return GroupedToken;
                });

                // Chooses proxy or direct routing with the same rule as the load.
                if (string.IsNullOrEmpty(proxyCamera.ServerAddress) || string.IsNullOrEmpty(proxyCamera.AllToken))
                {
                    await mgiHelper.DeleteRecord(camera.MGICamera?.AllToken ?? string.Empty, ID, null);
                }
                else
                {
                    await mgiHelper.DeleteRecord(proxyCamera.AllToken, ID, proxyCamera.ServerAddress);
                }

                form.LongTask.Finish(LongTaskType.DeleteRecord);

                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteRecord);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }

        /// <summary>
        /// Only gives an MGI camera an empty collection when it has none yet, so calling it again
        /// never clears records already loaded.
        /// </summary>
        public Task GetRecords(ITreeForm form, IBaseClass data)
        {
            logger.LogInformation(this.GetFullName(), []);

            if (data is not CctvCamera camera || camera.Records != null || camera.CCTVType != CCTVType.MGI) return Task.CompletedTask;

            camera.Records = new ObservableCollection<MgiRecord>();

            return Task.CompletedTask;
        }
    }
}
