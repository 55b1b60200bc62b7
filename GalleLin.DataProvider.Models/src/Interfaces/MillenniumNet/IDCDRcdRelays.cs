/*
 * Declares data access for DCDRcdRelay records: add, delete, update, list, name and address
 * checks, and device events and alarms for a site. Each operation has a blocking form and a Task
 * form whose CancellationToken defaults to none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDRcdRelays
    {
        DCDRcdRelay DCDRcdRelays_Add(DCDRcdRelay relay);
        Task<DCDRcdRelay> DCDRcdRelays_AddAsync(DCDRcdRelay relay, CancellationToken ct = default);
        void DCDRcdRelays_Delete(int ID);
        Task DCDRcdRelays_DeleteAsync(int ID, CancellationToken ct = default);
        /// <summary>
        /// All three filters are nullable and optional, so callers may pass any mix of them.
        /// </summary>
        IList<DCDRcdRelay> DCDRcdRelays_GetList(int? ID = null, int? OperatorID = null, int? RcdID = null);
        Task<IList<DCDRcdRelay>> DCDRcdRelays_GetListAsync(int? ID = null, int? OperatorID = null, int? RcdID = null, CancellationToken ct = default);
        void DCDRcdRelays_Update(DCDRcdRelay relay);
        Task DCDRcdRelays_UpdateAsync(DCDRcdRelay relay, CancellationToken ct = default);
        bool DCDRcdRelays_ValidateName(string Name, int? ID = null);
        Task<bool> DCDRcdRelays_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
        /// <summary>
        /// The address is one byte, so it ranges from 0 to 255, and unlike the name check it also
        /// takes an RcdID.
        /// </summary>
        bool DCDRcdRelays_ValidateAddress(byte Address, int RcdID, int? ID = null);
        Task<bool> DCDRcdRelays_ValidateAddressAsync(byte Address, int RcdID, int? ID = null, CancellationToken ct = default);
        /// <summary>
        /// These lookups take a required SiteID rather than a relay ID, with OperatorID optional.
        /// </summary>
        IList<DeviceEvent> DCDRcdRelay_GetDeviceEvents(int SiteID, int? OperatorID = null);
        Task<IList<DeviceEvent>> DCDRcdRelay_GetDeviceEventsAsync(int SiteID, int? OperatorID = null, CancellationToken ct = default);
        IList<DeviceAlarm> DCDRcdRelay_GetDeviceAlarms(int SiteID, int? OperatorID = null);
        Task<IList<DeviceAlarm>> DCDRcdRelay_GetDeviceAlarmsAsync(int SiteID, int? OperatorID = null, CancellationToken ct = default);
    }
}
