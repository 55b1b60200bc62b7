/*
 * Dashboard data: event and invalid-user statistics over an int Interval, a device-status summary,
 * dashboard sizes, devices of one hardware type in one online status, and card statistics per
 * hardware type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.EventMonitor
{
    public interface IDashboard
    {
        Task<IEnumerable<DashboardEventsStat>> EventStatistics_Get(int Interval, CancellationToken token = default);
        Task<IEnumerable<DashboardEventsStat>> InvalidUserStatistics_Get(int Interval, CancellationToken token = default);
        Task<DashboardDevicesStatusInfo> DeviceStatus_GetList(CancellationToken token = default);
        Task<DashboardSizes> GetSizes(CancellationToken token = default);
        Task<IEnumerable<BaseHardwareOnControllerClass>> GetDeviceByStatus(GlobalHardwareType DeviceType, OnlineStatus Status, CancellationToken token = default);
        /// <summary>
        /// proLongSession defaults to true and comes before the token, so passing a token by
        /// position also requires passing proLongSession.
        /// </summary>
        Task<IEnumerable<DashboardCardStatistics>> GetCardsStatistics(GlobalHardwareType DeviceType, bool OnlineOnly, bool proLongSession = true, CancellationToken token = default);
    }
}
