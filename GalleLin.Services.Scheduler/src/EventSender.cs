/*
 * Builds operator login and logoff events and sends them through the IHardwareEventMessage client
 * without waiting for delivery. Both builders fill in the same operator fields and differ only in
 * the state value and extra info. Each then passes the message to SendEvent, which logs any
 * failure instead of passing it back to the caller.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    class EventSender: IEventSender
    {
        private readonly IHardwareEventMessage routingManagerClient;
        private readonly ILoggerAdapter<EventSender> logger;

        public EventSender(IHardwareEventMessage routingManagerClient, ILoggerAdapter<EventSender> logger)
        {
            this.routingManagerClient = routingManagerClient;
            this.logger = logger;
        }

        public void OperatorLogIn(UserSession session, OperatorLoggedFrom source)
        {
            // A global admin is reported with the tenant list { 0 } instead of the session's
            // tenants, and Time is local server time from DateTime.Now. AdditionalInfo is the text
            // AttributeHelper returns for the source value.
            HardwareEventMessage eventMessage = new HardwareEventMessage
            {
                CompanyID = session.CompanyID,
                ObjectTypeID = ObjectType.Operator,
                ObjectID = session.OperatorID,
                Tenants = session.IsGlobalAdmin ? new() { 0 } : session.Tenants,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.OperatorState(EventStateValue.OperatorState.ValueIDs.Online),
                AdditionalInfo = AttributeHelper.GetDescriptionAttribute(source)
            };

            SendEvent(eventMessage);
        }

        /// <summary>
        /// The caller's reason becomes the operator state, so the caller chooses which logoff state
        /// is reported; no AdditionalInfo is set.
        /// </summary>
        public void OperatorLogOff(UserSession session, EventStateValue.OperatorState.ValueIDs reason)
        {
            HardwareEventMessage eventMessage = new HardwareEventMessage
            {
                CompanyID = session.CompanyID,
                ObjectTypeID = ObjectType.Operator,
                ObjectID = session.OperatorID,
                Tenants = session.IsGlobalAdmin ? new() { 0 } : session.Tenants,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.OperatorState(reason),
            };

            SendEvent(eventMessage);
        }

        public void SendEvent(HardwareEventMessage message)
        {
            try
            {
                // Send is not awaited. A synchronous throw is caught below, and a task that faults
                // later is logged by the OnlyOnFaulted continuation, so the caller never sees an
                // error either way.
                routingManagerClient.Send(message).ContinueWith((t) => logger.LogError(t.Exception, Helpers.GetMethodFullName(this, nameof(SendEvent))), TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetMethodFullName(this, nameof(SendEvent)));
            }
        }
    }
}
