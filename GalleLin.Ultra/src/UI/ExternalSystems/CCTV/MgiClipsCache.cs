using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// The clips of an MGI camera, read from the MGI server (or from the proxy server the camera
    /// is reached through) when the camera is opened.
    /// </summary>
    public class MgiClipsCache : CacheBase
    {
        private enum LongTaskType
        {
            LoadClips
        }

        private readonly ILoggerAdapter<MgiClipsCache> logger;
        private readonly IMgiHelper mgiHelper;

        /// <summary>
        /// Read from the CCTV settings once per cache instance and reused; an empty value is asked
        /// for again on the next call.
        /// </summary>
        private string GroupedToken = string.Empty;

        public MgiClipsCache(GlobalData globalData, ILoggerAdapter<MgiClipsCache> logger, IMgiHelper mgiHelper) : base(globalData)
        {
            this.logger = logger;
            this.mgiHelper = mgiHelper;
            this.mgiHelper.ServerAddress = new MgiServerAddress();
        }

        public async Task GetClips(ITreeForm form, IBaseClass data)
        {
            logger.LogInformation(this.GetFullName(), []);

            // Only saved MGI cameras have clips; int.MaxValue marks a camera not yet saved.
            if (data is not CctvCamera camera || camera.CCTVType != CCTVType.MGI || camera.ID == int.MaxValue) return;

            form.LongTask.Start(LongTaskType.LoadClips);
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

                IEnumerable<Clip> clips;
                // Without both a proxy address and a proxy token, the clips come from the camera's
                // own token on the MGI server.
                if (string.IsNullOrEmpty(proxyCamera.ServerAddress) || string.IsNullOrEmpty(proxyCamera.AllToken))
                {
                    clips = await mgiHelper.GetClips(camera.MGICamera?.AllToken ?? string.Empty);
                }
                else
                {
                    clips = await mgiHelper.GetClips(proxyCamera.AllToken, proxyCamera.ServerAddress);
                }

                // Replaced only on success; after an error the camera keeps its earlier clips.
                camera.Clips = new ObservableCollection<Clip>(clips);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            // Errors are caught and not rethrown, so the long task is always finished once it has
            // started.
            form.LongTask.Finish(LongTaskType.LoadClips);
        }
    }
}
