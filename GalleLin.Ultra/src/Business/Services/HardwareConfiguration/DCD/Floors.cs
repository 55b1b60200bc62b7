/*
 * Fetches the floor list through the server client, calls EndEdit on every floor and returns the
 * floors as an ObservableCollection. Progress is reported through an optional ILongTask that is
 * started before the request and finished whatever the outcome. Errors are logged, handed to
 * HttpExceptionParcer together with the owner, and replaced by an empty collection rather than
 * rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    using Helpers = GalleLin.Common.Helpers;
    public class Floors : IFloors
    {
        private readonly ILoggerAdapter<Floors> logger;
        private readonly global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IFloors floors;

        public Floors(ILoggerAdapter<Floors> logger, global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IFloors floors)
        {
            this.logger = logger;
            this.floors = floors;
        }

        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDFloor>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            // When owner implements ILongTask, it replaces any LongTask the caller passed in.
            if (owner is ILongTask ownedLongTask)
            {
                LongTask = ownedLongTask;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadFloors);
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDFloor>? res = null;
            try
            {
                var resaol = await floors.GetList().ConfigureAwait(false);
                // If EndEdit throws for one floor, the catch below discards the whole list, not
                // just that item.
                foreach (var item in resaol)
                {
                    item.EndEdit();
                }
                res = new(resaol);

                // Finish also appears in the catch block, so the task started above is closed on
                // either path.
                LongTask?.LongTask?.Finish(LongTaskType.LoadFloors);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadFloors);
                HttpExceptionParcer.RequestErrorParce(owner, ex, null);
            }

            // res is still null only when an exception was caught, and that case becomes an empty
            // collection.
            return res ?? [];
        }

        private enum LongTaskType
        {
            LoadFloors
        }
    }
}
