/*
 * Asynchronous status queries for one BaseClass device and online-status queries for chosen
 * devices or all of them. A final call returns a single DeviceMapItem.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Ultra.ViewModels;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.Ultra.Interfaces.ServerClient.Maps;

public interface IDeviceMaps
{
    Task<IEnumerable<DeviceStatus>> Status_Get(BaseClass device, CancellationToken token = default);
    /// <summary>
    /// This takes a sequence of devices and returns the same result type as OnLineStatuses_Get,
    /// which takes no device argument.
    /// </summary>
    Task<IEnumerable<DeviceOnlineStatus>> OnLineStatusSelectedDevices_Get(IEnumerable<BaseClass> devices, CancellationToken token = default);
    Task<IEnumerable<DeviceOnlineStatus>> OnLineStatuses_Get(CancellationToken token = default);
    Task<DeviceMapItem> Get(CancellationToken token = default);
}
