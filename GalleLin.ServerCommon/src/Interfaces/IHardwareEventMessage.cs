using System;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// Process all events from Millennium software.
    /// </summary>
    public interface IHardwareEventMessage
    {
        /// <summary>
        /// Send event for process by all modules.
        /// </summary>
        /// <param name="Message">Event</param>
        /// <returns>Task</returns>
        Task Send(HardwareEventMessage Message);

        /// <summary>
        /// Wait LastAlarmEvent
        /// </summary>
        /// <param name="CustomerID">Customer ID</param>
        /// <param name="EventID">Event ID</param>
        /// <param name="AlarmHistoryID">Alarm History ID</param>
        /// <param name="timeout">Timeout</param>
        Task<LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, TimeSpan timeout);

        /// <summary>
        /// Cancel waiting of LastAlarmEvent
        /// </summary>
        Task CancelWaitMessage(int CustomerID);
    }
}
