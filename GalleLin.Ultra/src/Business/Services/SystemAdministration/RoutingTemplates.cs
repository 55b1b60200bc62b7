/*
 * Fetches routing templates through the alarm-event-definition server client and returns them as
 * an ObservableCollection for the UI, bracketing the call with Start and Finish on an optional
 * long-task tracker. Each item has EndEdit called before it is wrapped. Failures are logged, the
 * tracker is finished, the owner and exception go to HttpExceptionParcer, and an empty collection
 * is returned.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class RoutingTemplates : IRoutingTemplates
    {
        #region field(s)

        private readonly ILoggerAdapter<RoutingTemplates> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IRoutingTemplates routingTemplates;

        #endregion field(s)

        #region constructor(s)

        /// <inheritdoc />
        public RoutingTemplates(ILoggerAdapter<RoutingTemplates> logger, GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IRoutingTemplates routingTemplates)
        {
            this.logger = logger;
            this.routingTemplates = routingTemplates;
        }

        #endregion constructor(s)

        #region methods

        /// <inheritdoc />
        public async Task<ObservableCollection<RoutingTemplate>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<RoutingTemplate>? res = null;
            // An owner that implements ILongTask overrides the LongTask argument. When neither
            // supplies a tracker, the null-conditional calls make progress reporting a no-op.
            if (owner is ILongTask x) LongTask = x;
            LongTask?.LongTask?.Start(LongTaskType.LoadRoutingTemplates);
            try
            {
                var list = await routingTemplates.GetList().ConfigureAwait(false);
                // Unlike the settings services, these items only get EndEdit and IsFullObject is
                // not set.
                foreach (var i in list) i.EndEdit();
                res = new ObservableCollection<RoutingTemplate>(list);
                LongTask?.LongTask?.Finish(LongTaskType.LoadRoutingTemplates);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadRoutingTemplates);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // A null res means the try block threw, so a new empty collection is returned.
            return res ?? [];
        }

        #endregion methods

        /// <summary>
        /// Its only member keys both tracker calls in GetList.
        /// </summary>
        private enum LongTaskType
        {
            LoadRoutingTemplates,
        }
    }
}
