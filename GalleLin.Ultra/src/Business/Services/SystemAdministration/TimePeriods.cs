/*
 * Fetches time periods through the system-administration server client and returns them as an
 * ObservableCollection, reporting progress to an optional long-task tracker. EndEdit is called on
 * each item before wrapping. On any exception the error is logged, the tracker is finished, and
 * the owner and exception are passed to HttpExceptionParcer, and the method returns an empty
 * collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class TimePeriods : ITimePeriods
    {
        #region field(s)

        private readonly ILoggerAdapter<TimePeriods> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.ITimePeriods timePeriods;

        #endregion field(s)

        #region constructor(s)

        /// <inheritdoc />
        public TimePeriods(ILoggerAdapter<TimePeriods> logger, GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.ITimePeriods timePeriods)
        {
            this.logger = logger;
            this.timePeriods = timePeriods;
        }

        #endregion constructor(s)

        #region methods

        /// <inheritdoc />
        public async Task<ObservableCollection<TimePeriod>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<TimePeriod>? res = null;
            // An owner that implements ILongTask replaces the passed tracker.
            if (owner is ILongTask x) LongTask = x;
            LongTask?.LongTask?.Start(LongTaskType.LoadTimePeriods);
            try
            {
                // Because of ConfigureAwait(false), the remaining steps may run on a thread-pool
                // thread.
                var list = await timePeriods.GetList().ConfigureAwait(false);
                foreach (var i in list) i.EndEdit();
                res = new ObservableCollection<TimePeriod>(list);
                // Finish is called here and again in the catch block, so the tracker ends whether
                // or not the fetch succeeds.
                LongTask?.LongTask?.Finish(LongTaskType.LoadTimePeriods);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadTimePeriods);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // If an exception occurred, res was never assigned and an empty collection is returned
            // instead.
            return res ?? [];
        }

        #endregion methods

        private enum LongTaskType
        {
            LoadTimePeriods,
        }
    }
}
