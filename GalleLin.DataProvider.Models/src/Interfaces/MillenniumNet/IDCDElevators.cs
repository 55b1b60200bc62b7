/*
 * Declares the data-access contract for DCDElevator records, with the same shape as the
 * elevator-car contract. It has add returning a DCDElevator, delete by integer ID, listing with
 * optional filters, update, and bool-returning name and byte-address validators. Each has a
 * Task-returning twin with an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDElevators
    {
        DCDElevator DCDElevators_Add(DCDElevator elevator);

        Task<DCDElevator> DCDElevators_AddAsync(DCDElevator elevator, CancellationToken ct = default);

        void DCDElevators_Delete(int ID);

        Task DCDElevators_DeleteAsync(int ID, CancellationToken ct = default);

        /// <summary>
        /// ID, OperatorID and ControllerID all default to null.
        /// </summary>
        IList<DCDElevator> DCDElevators_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);

        Task<IList<DCDElevator>> DCDElevators_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default);

        void DCDElevators_Update(DCDElevator elevator);

        Task DCDElevators_UpdateAsync(DCDElevator elevator, CancellationToken ct = default);

        bool DCDElevators_ValidateName(string Name, int? ID = null);

        Task<bool> DCDElevators_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

        /// <summary>
        /// ControllerID is required and ID is optional. Address is a byte, limited to 0 through
        /// 255.
        /// </summary>
        bool DCDElevators_ValidateAddress(byte Address, int ControllerID, int? ID = null);

        Task<bool> DCDElevators_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default);
    }
}
