/*
 * Declares data-access operations for DCDFloor records. It covers add returning a DCDFloor, delete
 * by integer ID, filtered listing, update, and bool-returning name and address validators. An
 * access-level listing returns ObjectForAccessLevel items. Each member has an async counterpart
 * that takes an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDFloors
    {
        DCDFloor DCDFloors_Add(DCDFloor Floor);

        Task<DCDFloor> DCDFloors_AddAsync(DCDFloor Floor, CancellationToken ct = default);

        void DCDFloors_Delete(int ID);

        Task DCDFloors_DeleteAsync(int ID, CancellationToken ct = default);

        /// <summary>
        /// Adds an ElevatorID filter to ID, OperatorID and ControllerID, and all four are optional.
        /// </summary>
        IList<DCDFloor> DCDFloors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null, int? ElevatorID = null);

        Task<IList<DCDFloor>> DCDFloors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, int? ElevatorID = null, CancellationToken ct = default);

        /// <summary>
        /// Has the same parameter shape as the door access-level listing: optional OperatorID and
        /// AltTenantID.
        /// </summary>
        IList<ObjectForAccessLevel> DCDFloors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null);

        Task<IList<ObjectForAccessLevel>> DCDFloors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, CancellationToken ct = default);

        void DCDFloors_Update(DCDFloor Floor);

        Task DCDFloors_UpdateAsync(DCDFloor Floor, CancellationToken ct = default);

        /// <summary>
        /// Both validators require ElevatorID rather than ControllerID, with ID optional.
        /// </summary>
        bool DCDFloors_ValidateName(string Name, int ElevatorID, int? ID = null);

        Task<bool> DCDFloors_ValidateNameAsync(string Name, int ElevatorID, int? ID = null, CancellationToken ct = default);

        bool DCDFloors_ValidateAddress(byte Address, int ElevatorID, int? ID = null);

        Task<bool> DCDFloors_ValidateAddressAsync(byte Address, int ElevatorID, int? ID = null, CancellationToken ct = default);
    }
}
