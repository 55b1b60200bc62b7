/*
 * Fetches the Mercury door list from the server client and wraps it in an ObservableCollection.
 * GetList follows the shared pattern: it optionally starts a LoadDoor progress entry, then flags
 * every item as a full object and calls EndEdit on it. It closes the entry on both success and
 * failure. Errors are logged and forwarded to the owner instead of being rethrown.
 */
using System.Windows;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using I_C = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IDoors;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury
{
    using Helpers = GalleLin.Common.Helpers;
    public class Doors : IDoors
    {
        private readonly ILoggerAdapter<Doors> logger;
        /// <summary>
        /// Despite its name, outputs holds the IDoors server client that GetList reads doors from.
        /// </summary>
        private readonly I_C        outputs;
        private readonly GlobalData globalData;

        public Doors(
            ILoggerAdapter<Doors> logger, I_C outputs, GlobalData globalData)
        {
            this.logger     = logger;
            this.outputs    = outputs;
            this.globalData = globalData;
        }

        #region Get
        private enum LongTaskType
        {
            LoadDoor
        }

        public async Task<ObservableCollection<MercuryDoor>> GetList(
            UIElement owner, GalleLin.Ultra.Interfaces.ILongTask LongTask = null)
        {
            ObservableCollection<MercuryDoor> list = null;

            // If the owner element is itself an ILongTask, it takes precedence over the LongTask
            // parameter.
            if (owner is GalleLin.Ultra.Interfaces.ILongTask)
                LongTask = (GalleLin.Ultra.Interfaces.ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadDoor);

            try
            {
                // With ConfigureAwait(false), the continuation may run off the UI thread.
                IEnumerable<MercuryDoor> data
                    = await outputs.GetList().ConfigureAwait(false);

                // Each element is cast to BaseClass so the shared IsFullObject flag and EndEdit
                // call can be applied to it.
                foreach (BaseClass element in data)
                {
                    element.IsFullObject = true;
                    element.EndEdit();
                }

                // The collection is built only after every item has been processed, so a failure
                // partway through leaves list null.
                list = new ObservableCollection<MercuryDoor>(data);
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoor);
            }
            catch (Exception error)
            {
                // Every exception is caught here, so callers do not see a fault and can only
                // detect an error through the owner's error handling.
                logger.LogError(error, Helpers.GetFullName(
                                        this, nameof(GetList)));
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoor);
                owner.RequestErrorParce(error);
            }

            // For example, an empty server result and a thrown exception both produce an empty
            // collection.
            return list ?? new ObservableCollection<MercuryDoor>();
        }

        #endregion Get
    }
}
