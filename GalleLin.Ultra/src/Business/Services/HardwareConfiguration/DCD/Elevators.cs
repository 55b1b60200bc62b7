/*
 * Loads the elevator list through the server client, calls EndEdit on each elevator and wraps the
 * result in an ObservableCollection for the UI. An optional ILongTask tracker is started before
 * the request and finished on both the success and the failure path. Any exception is logged,
 * passed with the owner to HttpExceptionParcer and then swallowed, so callers always get a
 * collection back, empty when loading failed.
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
    public class Elevators : IElevators
    {
        private readonly ILoggerAdapter<Elevators> logger;
        private readonly global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevators elevators;

        public Elevators(ILoggerAdapter<Elevators> logger, global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevators elevators)
        {
            this.logger = logger;
            this.elevators = elevators;
        }

        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevator>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            // An owner that implements ILongTask takes precedence, so the LongTask argument is
            // ignored in that case.
            if (owner is ILongTask ownedLongTask)
            {
                LongTask = ownedLongTask;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadElevator);
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevator>? res = null;

            try
            {
                // Because of ConfigureAwait(false), the code after this await may run on a
                // thread-pool thread rather than the caller's UI thread.
                var resaol = await elevators.GetList().ConfigureAwait(false);
                foreach (var item in resaol)
                {
                    item.EndEdit();
                }
                res = new(resaol);

                LongTask?.LongTask?.Finish(LongTaskType.LoadElevator);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadElevator);
                HttpExceptionParcer.RequestErrorParce(owner, ex, null);
            }

            // A failed load and an empty server list both end up as an empty collection here.
            return res ?? [];
        }

        private enum LongTaskType
        {
            LoadElevator
        }
    }
}
