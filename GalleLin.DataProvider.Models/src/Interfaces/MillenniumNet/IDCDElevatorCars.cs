/*
 * Declares the data-access contract for DCDElevatorCar records. Add returns a DCDElevatorCar,
 * delete takes an integer ID, list takes optional ID, OperatorID and ControllerID, and update
 * takes the whole object. Two bool-returning validators check a name and a byte address. Every
 * member has a Task-returning twin with an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDElevatorCars
    {
        DCDElevatorCar DCDElevatorCars_Add(DCDElevatorCar elevatorCar);

        Task<DCDElevatorCar> DCDElevatorCars_AddAsync(DCDElevatorCar elevatorCar, CancellationToken ct = default);

        void DCDElevatorCars_Delete(int ID);

        Task DCDElevatorCars_DeleteAsync(int ID, CancellationToken ct = default);

        IList<DCDElevatorCar> DCDElevatorCars_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);

        Task<IList<DCDElevatorCar>> DCDElevatorCars_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default);

        void DCDElevatorCars_Update(DCDElevatorCar elevatorCar);

        Task DCDElevatorCars_UpdateAsync(DCDElevatorCar elevatorCar, CancellationToken ct = default);

        /// <summary>
        /// ID is optional alongside the required name.
        /// </summary>
        bool DCDElevatorCars_ValidateName(string Name, int? ID = null);

        Task<bool> DCDElevatorCars_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

        /// <summary>
        /// ControllerID is required, and Address is a byte limited to 0 through 255.
        /// </summary>
        bool DCDElevatorCars_ValidateAddress(byte Address, int ControllerID, int? ID = null);

        Task<bool> DCDElevatorCars_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default);
    }
}
