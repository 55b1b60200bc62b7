/*
 * Loads the list of elevator cars from the server client into an observable collection and reports
 * progress to an optional long-task indicator. GetList chooses the ILongTask, starts it, awaits
 * the server and calls EndEdit on each car before wrapping the items. It then finishes the task.
 * Any exception is logged, the task is finished and the error goes to HttpExceptionParcer with the
 * owner. The result is an empty collection instead of null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    /// <summary>
    /// Кабины лифтов
    /// </summary>
    public class ElevatorCars : Interfaces.HardwareConfiguration.DCD.IElevatorCars
    {
        readonly ILoggerAdapter<ElevatorCars> logger;
        /// <summary>
        /// Server client that performs the actual request for the car list.
        /// </summary>
        readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevatorCars elevatorCars;
        /// <inheritdoc cref="ElevatorCars"/>
        public ElevatorCars(ILoggerAdapter<ElevatorCars> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevatorCars elevatorCars
            )
        {
            this.logger = logger;
            this.elevatorCars = elevatorCars;
        }
        enum LongTaskType
        {
            LoadDoors,
            DoorChangeTenant,
        }

        /// <summary>
        /// Получить список кабин лифтов
        /// </summary>
        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevatorCar>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevatorCar> data = null;
            // If the owner itself implements ILongTask, it overrides the LongTask argument.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            // Start and Finish have to receive the same key. In this class both use LoadDoors.
            LongTask?.LongTask?.Start(LongTaskType.LoadDoors);
            try
            {
                // With ConfigureAwait(false), the code that follows may continue on a thread pool
                // thread instead of the caller's context.
                var items = await elevatorCars.GetList().ConfigureAwait(false);
                // EndEdit is called on every car before any of them is exposed through the
                // collection.
                foreach (var item in items) item.EndEdit();
                data = new ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevatorCar>(items);
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(GetList)));
                // The task is finished in the catch as well, so a failed request does not leave
                // the indicator running.
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // A null data, which happens only after an exception, becomes an empty collection.
            return data ?? [];
        }
    }
}
