/*
 * Declares add, delete and list operations for DCDRcdRelayDevice records, each paired with a
 * Task-returning version that takes an optional CancellationToken. The device-type enum comes from
 * GalleLin.Common.DCD.
 */
using GalleLin.Common.DCD;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDRcdRelayDevices
    {
        void DCDRcdRelayDevices_Add(DCDRcdRelayDevice relayDevice);

        Task DCDRcdRelayDevices_AddAsync(DCDRcdRelayDevice relayDevice, CancellationToken ct = default);

        /// <summary>
        /// All three parameters are optional and default to null, and DeviceTypeID is a nullable
        /// RcdRelayDeviceType.
        /// </summary>
        void DCDRcdRelayDevices_Delete(int? RcdRelayID = null, int? DeviceID = null, RcdRelayDeviceType? DeviceTypeID = null);

        Task DCDRcdRelayDevices_DeleteAsync(int? RcdRelayID = null, int? DeviceID = null, RcdRelayDeviceType? DeviceTypeID = null, CancellationToken ct = default);

        /// <summary>
        /// RcdRelayID is an optional filter that defaults to null.
        /// </summary>
        IList<DCDRcdRelayDevice> DCDRcdRelayDevices_GetList(int? RcdRelayID = null);

        Task<IList<DCDRcdRelayDevice>> DCDRcdRelayDevices_GetListAsync(int? RcdRelayID = null, CancellationToken ct = default);
    }
}
