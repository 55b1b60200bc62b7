/*
 * Loads the CCTV camera list from the server client and returns it to the UI as an observable
 * collection. GetList starts a progress task, awaits the client, flags each camera and ends its
 * edit, then finishes the task. On any exception it logs the error, finishes the task and passes
 * the error to HttpExceptionParcer for the owner. The caller always gets a collection back.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.Business.Services.ExternalSystems
{
    using Helpers = GalleLin.Common.Helpers;
    public class CctvCameras : ICctvCameras
    {
        private readonly ILoggerAdapter<CctvCameras> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvCameras cctvCameras;

        public CctvCameras(ILoggerAdapter<CctvCameras> logger, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvCameras cctvCameras)
        {
            this.logger = logger;
            this.cctvCameras = cctvCameras;
        }

        public async Task<ObservableCollection<CctvCamera>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<CctvCamera> d = null;

            // If the owner is itself an ILongTask, it replaces any LongTask argument, so the
            // owner's progress indicator is the one that gets used.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadCctvCameras);
            try
            {
                // ConfigureAwait(false) lets the rest of the method run off the UI thread,
                // including building the collection and the error report.
                var collection = await cctvCameras.GetList().ConfigureAwait(false);
                {
                    foreach (var item in collection)
                    {
                        item.IsFullObject = true;
                        item.EndEdit();
                    }
                    d = new ObservableCollection<CctvCamera>(collection);
                    LongTask?.LongTask?.Finish(LongTaskType.LoadCctvCameras);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadCctvCameras);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // Never returns null. A failure yields an empty collection, which looks the same as an
            // empty list except for the error report.
            return d ?? new ObservableCollection<CctvCamera>();
        }

        private enum LongTaskType { LoadCctvCameras };
    }
}
