/*
 * Fetches the grouped schedules through the server-client service and returns them as an
 * ObservableCollection, with progress reported to an optional long-task tracker. The tracker is
 * started before the await and finished on both the success path and the failure path. Every item
 * is flagged with IsFullObject and has EndEdit called before it is wrapped. Errors are logged and
 * handed to HttpExceptionParcer together with the owner, and the caller receives an empty
 * collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.Settings
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class GroupedSchedules : IGroupedSchedules
    {
        #region field(s)

        private readonly ILoggerAdapter<GroupedSchedules> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Settings.IGroupedSchedules groupedSchedules;

        #endregion field(s)

        #region constructor(s)

        /// <inheritdoc />
        public GroupedSchedules(ILoggerAdapter<GroupedSchedules> logger, GalleLin.Ultra.Interfaces.ServerClient.Settings.IGroupedSchedules groupedSchedules)
        {
            this.logger = logger;
            this.groupedSchedules = groupedSchedules;
        }

        #endregion constructor(s)

        #region methods

        /// <inheritdoc />
        public async Task<ObservableCollection<GroupedSchedule>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<GroupedSchedule>? res = null;
            if (owner is ILongTask x) LongTask = x;
            // The same enum value is later passed to Finish on either path, so this Start is
            // always paired with exactly one Finish.
            LongTask?.LongTask?.Start(LongTaskType.LoadGroupedSchedules);
            try
            {
                var list = await groupedSchedules.GetList().ConfigureAwait(false);
                foreach (var i in list)
                {
                    // Each item is handled through its BaseClass type to set IsFullObject and call
                    // EndEdit.
                    BaseClass k = i;
                    k.IsFullObject = true;
                    k.EndEdit();
                }
                res = new ObservableCollection<GroupedSchedule>(list);
                LongTask?.LongTask?.Finish(LongTaskType.LoadGroupedSchedules);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadGroupedSchedules);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // Gives an empty collection when the fetch or the item loop threw, so callers can bind
            // to the result without a null check.
            return res ?? [];
        }

        #endregion methods

        /// <summary>
        /// Private key that ties this service's Start and Finish calls on the tracker together.
        /// </summary>
        private enum LongTaskType
        {
            LoadGroupedSchedules,
        }
    }
}
