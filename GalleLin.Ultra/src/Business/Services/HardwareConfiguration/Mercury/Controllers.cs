/*
 * Loads the Mercury controller list from the server-client layer and returns it as an
 * ObservableCollection for WPF binding. GetList reports progress through an optional long-task
 * tracker and marks each received item with IsFullObject and EndEdit. On any exception it logs the
 * error, closes the progress entry and passes the error to the owner element. In that case it
 * returns an empty collection, never null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using I_C = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IControllers;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury
{
    using Helpers = GalleLin.Common.Helpers;
    public class Controllers : IControllers
    {
        private readonly ILoggerAdapter<Controllers> logger;
        /// <summary>
        /// Server-client interface, aliased as I_C to IControllers, that supplies the raw
        /// controller sequence.
        /// </summary>
        private readonly I_C      controllers;
        private readonly GlobalData globalData;

        public Controllers(
            ILoggerAdapter<Controllers> logger, I_C controllers, GlobalData globalData)
        {
            this.logger      = logger;
            this.controllers = controllers;
            this.globalData  = globalData;
        }

        #region Get
        /// <summary>
        /// Key passed to Start and Finish so the tracker can pair the two calls for this load.
        /// </summary>
        private enum LongTaskType
        {
            LoadControllers
        }

        public async Task<ObservableCollection<MercuryController>> GetList(
            UIElement owner, GalleLin.Ultra.Interfaces.ILongTask LongTask = null)
        {
            ObservableCollection<MercuryController> list = null;

            // An owner that implements ILongTask replaces any LongTask argument. With neither, the
            // null-conditional calls below skip progress reporting entirely.
            if (owner is GalleLin.Ultra.Interfaces.ILongTask)
                LongTask = (GalleLin.Ultra.Interfaces.ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadControllers);

            try
            {
                // Because of ConfigureAwait(false), the code after this await is not forced back
                // onto the captured UI context.
                IEnumerable<MercuryController> data
                    = await controllers.GetList().ConfigureAwait(false);

                // The foreach cast to BaseClass is checked for each element, so an item of another
                // type throws InvalidCastException and lands in the catch.
                foreach (BaseClass element in data)
                {
                    element.IsFullObject = true;
                    element.EndEdit();
                }

                list = new ObservableCollection<MercuryController>(data);
                // Finish is called here and again in the catch, so a started entry is closed on
                // both the success and the failure path.
                LongTask?.LongTask?.Finish(LongTaskType.LoadControllers);
            }
            catch (Exception error)
            {
                logger.LogError(error, Helpers.GetFullName(
                                        this, nameof(GetList)));
                LongTask?.LongTask?.Finish(LongTaskType.LoadControllers);
                owner.RequestErrorParce(error);
            }

            // For example, three controllers from the server give Count 3, while a failed call
            // leaves list null and gives Count 0.
            return list ?? new ObservableCollection<MercuryController>();
        }

        #endregion Get
    }
}
