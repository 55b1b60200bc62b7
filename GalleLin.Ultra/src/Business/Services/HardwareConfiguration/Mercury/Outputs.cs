/*
 * Fetches the Mercury output list from the server client and returns it as an
 * ObservableCollection. GetList resolves an ILongTask from the owner or the argument, starts
 * LoadOutput, awaits the client, sets IsFullObject and calls EndEdit on each item, wraps them, and
 * finishes LoadOutput. A failure is logged, the task is finished, the exception goes to
 * HttpExceptionParcer with the owner, and an empty collection is returned.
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
    public class Outputs : IOutputs
    {
        #region Fields

        private readonly ILoggerAdapter<Outputs> logger;
        /// <summary>
        /// Server client providing the raw list; GetList below is its only caller in this class.
        /// </summary>
        private readonly ServerClient.IOutputs outputs;
        private readonly GlobalData globalData;

        #endregion Fields

        #region Constructors

        public Outputs(ILoggerAdapter<Outputs> logger, ServerClient.IOutputs outputs,
            GlobalData globalData)
        {
            this.logger = logger;
            this.outputs = outputs;
            this.globalData = globalData;
        }

        #endregion Constructors

        #region Public Methods
        public async Task<ObservableCollection<MercuryOutput>?> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<MercuryOutput>? mercuryOutputs = null;
            // A reporter taken from the owner wins over the argument, so callers whose owner
            // implements ILongTask need not pass one.
            if (owner is ILongTask iLongTask) { LongTask = iLongTask; }
            LongTask?.LongTask?.Start(LongTaskType.LoadOutput);
            try
            {
                // After this ConfigureAwait(false) await, the rest of the method, including the
                // call that receives the UIElement owner, is not guaranteed to run on the caller's
                // thread.
                var _outputs = await outputs.GetList().ConfigureAwait(false);
                foreach (MercuryOutput output in _outputs)
                {
                    // The loop variable is named output; each item gets IsFullObject set before
                    // EndEdit is called on it.
                    output.IsFullObject = true;
                    output.EndEdit();
                }

                mercuryOutputs = new(_outputs);
                LongTask?.LongTask?.Finish(LongTaskType.LoadOutput);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                // This Finish pairs with the Start above on the failure path, so the reporter does
                // not keep a LoadOutput task open.
                LongTask?.LongTask?.Finish(LongTaskType.LoadOutput);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // Returns an empty collection rather than null when loading failed.
            return mercuryOutputs ?? [];
        }
        #endregion Public Methods

        #region Enumerations

        private enum LongTaskType
        {
            LoadOutput
        }
        #endregion Enumerations
    }
}
