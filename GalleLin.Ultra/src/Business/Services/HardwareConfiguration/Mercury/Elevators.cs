/*
 * Loads the elevator list from the server client and prepares it for binding in the UI. GetList
 * picks which ILongTask reports progress, starts the load task, awaits the client's list, sets
 * IsFullObject and calls EndEdit on each item, then wraps the items in an ObservableCollection. On
 * any exception it logs the error, finishes the task and passes the exception to
 * HttpExceptionParcer with the owner, then returns an empty collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using ServerClient = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury
{
    using Helpers = GalleLin.Common.Helpers;
    public class Elevators : IElevators
    {
        #region Fields

        private readonly ILoggerAdapter<Elevators> logger;
        /// <summary>
        /// Server client whose GetList supplies the elevators; it is typed ServerClient.IElevators
        /// whatever the field's name.
        /// </summary>
        private readonly ServerClient.IElevators outputs;
        private readonly GlobalData globalData;

        #endregion Fields

        #region Constructors

        public Elevators(ILoggerAdapter<Elevators> logger, ServerClient.IElevators outputs,
            GlobalData globalData)
        {
            this.logger = logger;
            this.outputs = outputs;
            this.globalData = globalData;
        }

        #endregion Constructors

        #region Public Methods

        public async Task<ObservableCollection<MercuryElevator>?> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<MercuryElevator>? elevators = null;
            // An owner that itself implements ILongTask takes precedence, so a LongTask argument
            // passed alongside such an owner is replaced.
            if (owner is ILongTask iLongTask) { LongTask = iLongTask; }
            LongTask?.LongTask?.Start(LongTaskType.LoadElevator);
            try
            {
                // Because of ConfigureAwait(false), the code after this await, including the
                // LongTask calls and the error handler that receives owner, may run on a thread
                // other than the caller's.
                var _elevators = await outputs.GetList().ConfigureAwait(false);
                foreach (MercuryElevator elevator in _elevators)
                {
                    elevator.IsFullObject = true;
                    elevator.EndEdit();
                }

                elevators = new(_elevators);
                LongTask?.LongTask?.Finish(LongTaskType.LoadElevator);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                // Finish is called here as well as in the try block, so the task started above is
                // closed whether or not loading succeeds.
                LongTask?.LongTask?.Finish(LongTaskType.LoadElevator);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // The declared return type allows null, but a failed load leaves elevators null and
            // this turns it into an empty collection.
            return elevators ?? [];
        }

        #endregion Public Methods

        #region Enumerations

        private enum LongTaskType
        {
            LoadElevator
        }
        #endregion Enumerations
    }
}
