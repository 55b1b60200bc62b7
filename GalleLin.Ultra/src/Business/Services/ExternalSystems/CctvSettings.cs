/*
 * Fetches the CCTV settings object from the server client, with a progress task, logging and a
 * user error report around the call. Get starts the task and awaits the client with the caller's
 * token. It then flags the result as a full object, ends its edit and finishes the task.
 * Cancellation only finishes the task, while any other exception is also logged and reported
 * against the owner. Whenever nothing was loaded, a default-constructed settings object is
 * returned.
 */
using DevExpress.Xpf.Docking;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.ExternalSystems
{
    using Helpers = GalleLin.Common.Helpers;
    public class CctvSettings : ICctvSettings
    {
        private readonly ILoggerAdapter<CctvSettings> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvSettings cctvSettings;

        public CctvSettings(ILoggerAdapter<CctvSettings> logger, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvSettings cctvSettings)
        {
            this.logger = logger;
            this.cctvSettings = cctvSettings;
        }

        public async Task<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings> Get(UIElement owner, ILongTask LongTask = null, CancellationToken token = default)
        {

            GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings d = null;

            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.CCTV_Settings);
            try
            {
                var item = await cctvSettings.Get(token).ConfigureAwait(false);
                item.IsFullObject = true;
                item.EndEdit();
                d = item;
                LongTask?.LongTask?.Finish(LongTaskType.CCTV_Settings);
            }
            catch (OperationCanceledException )
            {
                LongTask?.LongTask?.Finish(LongTaskType.CCTV_Settings);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.CCTV_Settings);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            return d ?? new GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings();
        }

        /// <summary>
        /// This key is passed to both Start and Finish so that they refer to the same progress
        /// entry.
        /// </summary>
        private enum LongTaskType { CCTV_Settings };
    }
}
