/*
 * Declares add, delete and list operations for DCDElevatorCarFloor records, each paired with a
 * Task-returning version that takes an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDElevatorCarFloors
    {
        void DCDElevatorCarFloor_Add(DCDElevatorCarFloor carFloor);

        Task DCDElevatorCarFloor_AddAsync(DCDElevatorCarFloor carFloor, CancellationToken ct = default);

        /// <summary>
        /// Delete takes the whole DCDElevatorCarFloor object rather than an ID.
        /// </summary>
        void DCDElevatorCarFloor_Delete(DCDElevatorCarFloor carFloor);

        Task DCDElevatorCarFloor_DeleteAsync(DCDElevatorCarFloor carFloor, CancellationToken ct = default);

        /// <summary>
        /// Both ElevatorCarID and FloorID are optional filters that default to null.
        /// </summary>
        IList<DCDElevatorCarFloor> DCDElevatorCarFloor_GetList(int? ElevatorCarID = null, int? FloorID = null);

        Task<IList<DCDElevatorCarFloor>> DCDElevatorCarFloor_GetListAsync(int? ElevatorCarID = null, int? FloorID = null, CancellationToken ct = default);
    }
}
