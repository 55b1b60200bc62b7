/*
 * Declares the asynchronous device map operations, each scoped by a database name: building one
 * DeviceMapItem for a company and operator with a DeviceMapHideEmptyTenant flag, reading online
 * statuses for all devices or for selected objects, and reading device statuses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.ReportServerCommon.Interfaces
{
    public interface IDeviceMapHelper
    {
        Task<DeviceMapItem> GetDeviceMap(string DatabaseName, int CompanyID, int OperatorID, bool DeviceMapHideEmptyTenant);
        Task<List<DeviceOnlineStatus>> GetOnLineStatuses(string DatabaseName);
        Task<List<DeviceOnlineStatus>> GetOnLineStatusSelectedDevices(string DatabaseName, IEnumerable<BaseClass> objects);
        Task<IList<DeviceStatus>> GetStatus(string DatabaseName, int? objectID, ObjectType? objectTypeID);
    }
}
