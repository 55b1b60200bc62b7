/*
 * Fetches cars through the ServerClient ICars and returns them as an ObservableCollection, calling
 * EndEdit on each first. A long-task indicator is started before the request and finished on both
 * the success and the failure path. Exceptions are logged and handed with the owner to
 * HttpExceptionParcer instead of propagating, and the caller then receives an empty collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.Cardholders;
using Helpers = GalleLin.Common.Helpers;

public class Cars(ILoggerAdapter<Cars> logger, Ultra.Interfaces.ServerClient.Cardholders.ICars cars) : ICars
{
    #region örda-fields-1n191

    private readonly ILoggerAdapter<Cars> logger = logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.ICars cars = cars;

    #endregion

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.Cardholders.Car>> GetList(UIElement owner, Ultra.Interfaces.ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.Cardholders.Car> items = null;

        // An owner that implements ILongTask overrides the LongTask argument.
        if (owner is Ultra.Interfaces.ILongTask)
        {
            LongTask = (Ultra.Interfaces.ILongTask)owner;
        }

        LongTask?.LongTask?.Start(LongTaskType.LoadCars);

        try
        {
            // The local named cars shadows the field, so the field is reached through this.cars.
            var cars = await this.cars.GetCars(default).ConfigureAwait(false);

            // Unlike the template and drop-down loaders, IsFullObject is not set here; only
            // EndEdit runs on each car.
            foreach (var car in cars)
            {
                car.EndEdit();
            }

            items = new ObservableCollection<ClientCommon.WebServiceModels.Cardholders.Car>(cars);

            LongTask?.LongTask?.Finish(LongTaskType.LoadCars);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadCars);

            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }

        // A null items value, left by any exception, becomes an empty collection.
        return items ?? [];
    }

    /// <summary>
    /// Passing the same value to Start and Finish ties both calls to this one operation.
    /// </summary>
    private enum LongTaskType
    {
        LoadCars
    }
}
