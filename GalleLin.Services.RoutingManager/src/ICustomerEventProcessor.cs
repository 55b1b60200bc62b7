/*
 * Declares the internal contract for a per-company event processor: it exposes the company ID, the
 * RMMillenniumNet and RMMillenniumLog access objects and the threat level and time period
 * managers, and sends, notifies and registers events.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using GalleLin.Common;
using GalleLin.ServerCommon;

namespace GalleLin.Services.RoutingManager
{
    internal interface ICustomerEventProcessor
    {
        int CompanyID { get; }
        RMMillenniumLog MillenniumLog { get; }
        RMMillenniumNet MillenniumNet { get; }
        void Send(HardwareEventMessage em);
        ThreatLevelProcessor ThreatLevel { get; }
        TimePeriodManager TimePeriodManager { get; }
        void AlarmNotify(int AlarmHistoryID);
        int RegistryEvent(RMMillenniumNet sqlAccess, RMMillenniumLog sqlHisLog, EventObject fullMessage);
    }
}
