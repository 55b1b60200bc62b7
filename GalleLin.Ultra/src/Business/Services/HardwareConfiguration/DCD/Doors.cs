/*
 * Loads the list of doors from the server client into an observable collection while driving an
 * optional long-task indicator. GetList picks which ILongTask to report to, starts it, awaits the
 * server, calls EndEdit on each door and finishes the task. On any exception it logs the error,
 * finishes the task and passes the owner and exception to HttpExceptionParcer. Callers always get
 * a collection and never null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    /// <summary>
    /// Двери
    /// </summary>
    public class Doors : Interfaces.HardwareConfiguration.DCD.IDoors
    {
        readonly ILoggerAdapter<Doors> logger;
        /// <summary>
        /// Server client whose GetList supplies the items returned here.
        /// </summary>
        readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IDoors door;
        /// <inheritdoc cref="Doors"/>
        public Doors(ILoggerAdapter<Doors> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IDoors door
            )
        {
            this.logger = logger;
            this.door = door;
        }

        /// <summary>
        /// Keys passed to Start and Finish of the long task.
        /// </summary>
        enum LongTaskType
        {
            LoadDoors,
            DoorChangeTenant,
        }

        /// <summary>
        /// Получить список дверей
        /// </summary>
        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDDoor>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDDoor> data = null;
            // The owner takes precedence: when it implements ILongTask, it replaces any LongTask
            // passed in.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadDoors);
            try
            {
                // Because of ConfigureAwait(false), the rest of the method, including building the
                // collection, may run off the owner's UI thread.
                var items = await door.GetList().ConfigureAwait(false);
                foreach (var item in items) item.EndEdit();
                data = new ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDDoor>(items);
                // Finish is called here and again in the catch, so the indicator stops on both
                // paths.
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(GetList)));
                LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
                // Errors are reported through the owner instead of being rethrown. A null list
                // from the server also ends up here, because foreach over null throws.
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // After a failure data is still null, so the caller receives an empty collection.
            return data ?? [];
        }
    }
}
