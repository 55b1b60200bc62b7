/*
 * Keeps the face-recognition settings between calls and ties them to the settings control. Get
 * runs only when the form shows an MgiFaceRecognitionSettings control. It fetches the settings
 * from IFaceRecognition once, then loads cameras and groups into globalData.Cache, and fills the
 * control from that cache. Save sends edited settings back to the service. CamerasSync and
 * FacesSync start server-side syncs. Each operation runs between form.LongTask Start and Finish,
 * and failures are shown on the form's content holder through HttpExceptionParcer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Design;
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using GalleLin.Common.Interfaces;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using CctvCamera = GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    using Helpers = GalleLin.Common.Helpers;
    using ICctvCameras = GalleLin.Ultra.Business.Interfaces.ExternalSystems.ICctvCameras;
	class MgiFaceRecognitionCache : CacheBase
	{
        private readonly ILoggerAdapter<MgiFaceRecognitionCache> logger;
        private readonly ICctvCameras cctvCameras;
        private readonly IGroups groups;
        /// <summary>
        /// Stays null until a Get call succeeds; after that, later Get calls reuse it and don't
        /// call the service again.
        /// </summary>
        public FaceRecognitionSettings FaceRecognitionSettings { get; internal set; }

        public MgiFaceRecognitionCache(
            GlobalData globalData,
            ILoggerAdapter<MgiFaceRecognitionCache> logger,
            ICctvCameras cctvCameras,
            IGroups groups
        ) : base(globalData)
        {
            this.logger = logger;
            this.cctvCameras = cctvCameras;
            this.groups = groups;
        }

        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish to mark which operation is running.
        /// </summary>
        private enum LongTaskType
        {
            ReadFaceRecognitionSettings,
            UpdateFaceTecognitionSettings,
            CamerasSync,
            FacesSync
        }

        public async Task Get(ITreeForm form)
        {
            // When the form's content is not the settings control, Get returns before any long
            // task starts.
            if(!(((ContentControl)form.ContentHolder).Content is MgiFaceRecognitionSettings control)) return;
            form.LongTask.Start(LongTaskType.ReadFaceRecognitionSettings);
            // Only a null value triggers a fetch, and a failed fetch leaves it null, so the next
            // Get tries again.
            if (FaceRecognitionSettings == null)
            {
                IFaceRecognition module = ((App)Application.Current).serviceProvider.GetRequiredService<IFaceRecognition>();
                try
                {
                    var settings = await module.Get();
                    // The fetched object is flagged as full and its edit is ended before it is
                    // stored, so it is cached in that state.
                    settings.IsFullObject = true;
                    settings.EndEdit();
                    FaceRecognitionSettings = settings;
                }
                catch (Exception ex)
                {
                    // Because the method returns early here, the long task must be finished here
                    // too; the error is logged and reported on the content holder.
                    form.LongTask.Finish(LongTaskType.ReadFaceRecognitionSettings);
                    logger.LogError(ex, Helpers.GetFullName(this));
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return;
                }
            }
            // Cameras and groups load at the same time into globalData.Cache; both must finish
            // before the filters below read that cache.
            await Task.WhenAll(
                this.GetServerData<CctvCamera>(form, globalData, () => this.cctvCameras.GetList(form.ContentHolder, form)),
                this.GetServerData<Group>(form, globalData, () => this.groups.GetList(form.ContentHolder, form))
            );
            control.FaceRecognitionSettings = FaceRecognitionSettings;
            form.LongTask.Finish(LongTaskType.ReadFaceRecognitionSettings);

            // The camera list shows only cameras whose CCTVType is FaceRecognition, sorted by
            // Name.
            control.CamerasSource.Source = globalData.Cache.Get<CctvCamera>().Where(x => x.CCTVType == CCTVType.FaceRecognition);
            control.CamerasSource.View.SortDescriptions.Clear();
            control.CamerasSource.View.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            var groups = globalData.Cache.Get<Group>().Where(x => x.GroupType == GlobalHardwareType.FaceRecognition);
            // Each cardholder group takes its Name from the cached face-recognition group with the
            // same ID, or an empty string if there is none; for example, GroupID 5 with no cached
            // group 5 shows a blank name.
            foreach (var item in FaceRecognitionSettings.CadrholderGroups) item.Name = groups.FirstOrDefault(x => x.ID == item.GroupID)?.Name ?? string.Empty;
        }

        /// <summary>
        /// Returns true only when the service call succeeds; returns false when data is not
        /// FaceRecognitionSettings or Save throws.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateFaceTecognitionSettings);
            if (data is not FaceRecognitionSettings setting) return false;
            IFaceRecognition module = ((App)Application.Current).serviceProvider.GetRequiredService<IFaceRecognition>();
            try
            {
                await module.Save(setting);
                // EndEdit commits the saved values and BeginEdit opens a new edit, so further
                // changes start from what was just saved.
                setting.EndEdit();
                setting.BeginEdit();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdateFaceTecognitionSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.UpdateFaceTecognitionSettings);
            return true;
        }

        /// <summary>
        /// Errors are logged and reported on the form instead of being rethrown, so the caller's
        /// await finishes either way.
        /// </summary>
        public async Task CamerasSync(ITreeForm form)
        {
            IFaceRecognition module = ((App)Application.Current).serviceProvider.GetRequiredService<IFaceRecognition>();
            form.LongTask.Start(LongTaskType.CamerasSync);
            try
            {
                await module.CamerasSync();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.CamerasSync);
                logger.LogError(ex, Helpers.GetFullName(this));
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            form.LongTask.Finish(LongTaskType.CamerasSync);
        }

        /// <summary>
        /// Works like CamerasSync but asks the service for a face sync.
        /// </summary>
        public async Task FacesSync(ITreeForm form)
        {
            IFaceRecognition module = ((App)Application.Current).serviceProvider.GetRequiredService<IFaceRecognition>();
            form.LongTask.Start(LongTaskType.FacesSync);
            try
            {
                await module.FacesSync();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.FacesSync);
                logger.LogError(ex, Helpers.GetFullName(this));
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            form.LongTask.Finish(LongTaskType.FacesSync);
        }
    }
}
