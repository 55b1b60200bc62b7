/*
 * Declares data-access operations for DCDElevatorAlarm records. It covers add returning the alarm,
 * delete by integer ID, filtered listing, update, and bool-returning name and number validation. A
 * separate lookup returns an int tenant value for an alarm ID. Each member has an async twin with
 * an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDElevatorAlarms
    {
        DCDElevatorAlarm DCDElevatorAlarms_Add(DCDElevatorAlarm alarm);

        Task<DCDElevatorAlarm> DCDElevatorAlarms_AddAsync(DCDElevatorAlarm alarm, CancellationToken ct = default);

        void DCDElevatorAlarms_Delete(int ID);

        Task DCDElevatorAlarms_DeleteAsync(int ID, CancellationToken ct = default);

        /// <summary>
        /// All four filters default to null: ID, OperatorID, ElevatorID and ControllerID.
        /// </summary>
        IList<DCDElevatorAlarm> DCDElevatorAlarms_GetList(int? ID = null, int? OperatorID = null, int? ElevatorID = null, int? ControllerID = null);

        Task<IList<DCDElevatorAlarm>> DCDElevatorAlarms_GetListAsync(int? ID = null, int? OperatorID = null, int? ElevatorID = null, int? ControllerID = null, CancellationToken ct = default);

        void DCDElevatorAlarms_Update(DCDElevatorAlarm alarm);

        Task DCDElevatorAlarms_UpdateAsync(DCDElevatorAlarm alarm, CancellationToken ct = default);

        /// <summary>
        /// ElevatorID is required for the name check, while ID is optional.
        /// </summary>
        bool DCDElevatorAlarms_ValidateName(string Name, int ElevatorID, int? ID = null);

        Task<bool> DCDElevatorAlarms_ValidateNameAsync(string Name, int ElevatorID, int? ID = null, CancellationToken ct = default);

        /// <summary>
        /// Takes a byte Number rather than an Address, and both ID and ElevatorID are optional
        /// here.
        /// </summary>
        bool DCDElevatorAlarms_ValidateAddress(byte Number, int? ID = null, int? ElevatorID = null);

        Task<bool> DCDElevatorAlarms_ValidateAddressAsync(byte Number, int? ID = null, int? ElevatorID = null, CancellationToken ct = default);

        /// <summary>
        /// Returns a plain int, not a nullable one, for the given alarm ID.
        /// </summary>
        int DCDElevatorAlarms_GetTenant(int ID);

        Task<int> DCDElevatorAlarms_GetTenantAsync(int ID, CancellationToken ct = default);
    }
}
