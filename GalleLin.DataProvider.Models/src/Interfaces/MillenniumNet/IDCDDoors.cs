/*
 * Declares the data-access contract for DCDDoor records and their emergency settings. Add returns
 * a DCDDoor, Update returns a list of DoorUpdated entries, and the ValidateName and
 * ValidateAddress checks return a bool with an optional ID. A further Emergency group reads,
 * updates, deletes and toggles a door's emergency mode and manages the schedule ids linked to it.
 * Every operation has a Task-returning twin taking an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDDoors
    {
        /// <summary>
        /// Returns a DCDDoor rather than void, so callers get an object back from the add.
        /// </summary>
        DCDDoor DCDDoors_Add(DCDDoor door);

        Task<DCDDoor> DCDDoors_AddAsync(DCDDoor door, CancellationToken ct = default);

        void DCDDoors_Delete(int ID);

        Task DCDDoors_DeleteAsync(int ID, CancellationToken ct = default);

        /// <summary>
        /// All three filters, ID, OperatorID and ControllerID, are optional and default to null.
        /// </summary>
        IList<DCDDoor> DCDDoors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);

        Task<IList<DCDDoor>> DCDDoors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default);

        /// <summary>
        /// Returns ObjectForAccessLevel items instead of DCDDoor records, with optional OperatorID
        /// and AltTenantID parameters.
        /// </summary>
        IList<ObjectForAccessLevel> DCDDoors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null);

        Task<IList<ObjectForAccessLevel>> DCDDoors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, CancellationToken ct = default);

        /// <summary>
        /// Unlike the other Update members in this namespace, this one returns an IList of
        /// DoorUpdated rather than void.
        /// </summary>
        IList<DoorUpdated> DCDDoors_Update(DCDDoor door);

        Task<IList<DoorUpdated>> DCDDoors_UpdateAsync(DCDDoor door, CancellationToken ct = default);

        /// <summary>
        /// Address is a byte, so it ranges from 0 to 255. ControllerID is required and ID is
        /// optional.
        /// </summary>
        bool DCDDoors_ValidateAddress(byte Address, int ControllerID, int? ID = null);

        Task<bool> DCDDoors_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default);

        IList<DCDDoorToggleStatus> DCDDoors_GetToggleStatus(int? ID = null);

        Task<IList<DCDDoorToggleStatus>> DCDDoors_GetToggleStatusAsync(int? ID = null, CancellationToken ct = default);

        bool DCDDoors_ValidateName(string Name, int? ID = null);

        Task<bool> DCDDoors_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

        /// <summary>
        /// The return type is nullable, so callers must handle a null result.
        /// </summary>
        DCDDoor? DCDDoorsEmergency_Get(int DoorID);

        Task<DCDDoor?> DCDDoorsEmergency_GetAsync(int DoorID, CancellationToken ct = default);

        void DCDDoorsEmergency_Delete(int DoorID);

        Task DCDDoorsEmergency_DeleteAsync(int DoorID, CancellationToken ct = default);

        void DCDDoorsEmergency_Update(DCDDoor door);

        Task DCDDoorsEmergency_UpdateAsync(DCDDoor door, CancellationToken ct = default);

        /// <summary>
        /// EnableEmergency is a required bool that selects the mode for the given door.
        /// </summary>
        void DCDDoorsEmergency_SetMode(int DoorID, bool EnableEmergency);

        Task DCDDoorsEmergency_SetModeAsync(int DoorID, bool EnableEmergency, CancellationToken ct = default);

        void DCDDoorsEmergencySchedules_Add(int DoorID, int ScheduleID);

        Task DCDDoorsEmergencySchedules_AddAsync(int DoorID, int ScheduleID, CancellationToken ct = default);

        /// <summary>
        /// ScheduleID is optional here, while the add above requires one.
        /// </summary>
        void DCDDoorsEmergencySchedules_Delete(int DoorID, int? ScheduleID = null);

        Task DCDDoorsEmergencySchedules_DeleteAsync(int DoorID, int? ScheduleID = null, CancellationToken ct = default);

        IList<int> DCDDoorsEmergencySchedules_GetList(int DoorID);

        Task<IList<int>> DCDDoorsEmergencySchedules_GetListAsync(int DoorID, CancellationToken ct = default);
    }
}
