/*
 * Loads the Mercury input list from the server client as an ObservableCollection for the UI.
 * GetList uses the owner as its progress reporter when the owner implements ILongTask, brackets
 * the request with Start and Finish of LoadInput, and sets IsFullObject and calls EndEdit on every
 * item before wrapping the list. Any exception is logged and passed with the owner to
 * HttpExceptionParcer, and the caller gets an empty collection.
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
    public class Inputs : IInputs
    {
        #region Fields

        private readonly ILoggerAdapter<Inputs> logger;
        /// <summary>
        /// Server client whose GetList returns the inputs loaded by GetList below.
        /// </summary>
        private readonly ServerClient.IInputs inputs;
        private readonly GlobalData globalData;

        #endregion Fields

        #region Constructors

        public Inputs(ILoggerAdapter<Inputs> logger, ServerClient.IInputs inputs,
            GlobalData globalData)
        {
            this.logger = logger;
            this.inputs = inputs;
            this.globalData = globalData;
        }

        #endregion Constructors

        #region Public Methods

        public async Task<ObservableCollection<MercuryInput>?> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<MercuryInput>? mercuryInputs = null;
            // When the owner implements ILongTask it overrides the LongTask parameter; otherwise
            // the parameter, possibly null, is used and the null-conditional calls below do
            // nothing for null.
            if (owner is ILongTask iLongTask) { LongTask = iLongTask; }
            LongTask?.LongTask?.Start(LongTaskType.LoadInput);
            try
            {
                // If the client returns null, the foreach below throws, the exception is handled
                // in the catch block and an empty collection is returned.
                var _inputs = await inputs.GetList().ConfigureAwait(false);
                foreach (MercuryInput output in _inputs)
                {
                    // Each item is flagged and then has EndEdit called before it goes into the
                    // collection, so the caller receives items already in that state.
                    output.IsFullObject = true;
                    output.EndEdit();
                }

                mercuryInputs = new(_inputs);
                LongTask?.LongTask?.Finish(LongTaskType.LoadInput);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadInput);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // mercuryInputs stays null only when an exception was caught, so the result is never
            // null despite the nullable return type.
            return mercuryInputs ?? [];
        }

        #endregion Public Methods

        #region Enumerations
        private enum LongTaskType
        {
            LoadInput
        }
        #endregion Enumerations
    }
}
