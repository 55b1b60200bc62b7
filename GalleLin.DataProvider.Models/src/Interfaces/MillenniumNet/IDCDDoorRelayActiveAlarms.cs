/*
 * Declares storage operations for DCDDoorRelayActiveAlarm records in two groups, a general set and
 * an Emergency set, each offering add, delete and list. Every member has a synchronous form and an
 * async form whose CancellationToken defaults to default.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDDoorRelayActiveAlarms
    {
        void DCDDoorRelayActiveAlarms_Add(DCDDoorRelayActiveAlarm alarm);

        Task DCDDoorRelayActiveAlarms_AddAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default);

        void DCDDoorRelayActiveAlarms_Delete(DCDDoorRelayActiveAlarm alarm);

        Task DCDDoorRelayActiveAlarms_DeleteAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default);

        /// <summary>
        /// DoorID is optional here, whereas the emergency list below requires it.
        /// </summary>
        IList<DCDDoorRelayActiveAlarm> DCDDoorRelayActiveAlarms_GetList(int? DoorID = null);

        Task<IList<DCDDoorRelayActiveAlarm>> DCDDoorRelayActiveAlarms_GetListAsync(int? DoorID = null, CancellationToken ct = default);

        /// <summary>
        /// Unlike the door card-format emergency list, this one returns full alarm records rather
        /// than int values.
        /// </summary>
        IList<DCDDoorRelayActiveAlarm> DCDDoorRelayActiveAlarmsEmergency_GetList(int DoorID);

        Task<IList<DCDDoorRelayActiveAlarm>> DCDDoorRelayActiveAlarmsEmergency_GetListAsync(int DoorID, CancellationToken ct = default);

        /// <summary>
        /// Emergency delete and add take a whole alarm object, while the card-format emergency
        /// delete is keyed by door id.
        /// </summary>
        void DCDDoorRelayActiveAlarmsEmergency_Delete(DCDDoorRelayActiveAlarm alarm);

        Task DCDDoorRelayActiveAlarmsEmergency_DeleteAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default);

        void DCDDoorRelayActiveAlarmsEmergency_Add(DCDDoorRelayActiveAlarm alarm);

        Task DCDDoorRelayActiveAlarmsEmergency_AddAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default);
    }
}
