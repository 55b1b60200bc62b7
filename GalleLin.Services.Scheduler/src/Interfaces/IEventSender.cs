/*
 * Reports operator log-ins and log-offs, each with its source or reason, and sends hardware event
 * messages.
 */
using GalleLin.Common;
using GalleLin.ServerCommon;

namespace GalleLin.Services.Scheduler
{
    public interface IEventSender
    {
        void OperatorLogIn(UserSession session, OperatorLoggedFrom source);
        void OperatorLogOff(UserSession session, EventStateValue.OperatorState.ValueIDs reason);
        void SendEvent(HardwareEventMessage message);
    }
}
