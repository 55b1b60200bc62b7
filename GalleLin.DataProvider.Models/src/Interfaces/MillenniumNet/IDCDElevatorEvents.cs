/*
 * Declares add, delete and list operations for DCDElevatorEvent records, each as a blocking call
 * with a Task-returning counterpart that accepts an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDElevatorEvents
    {
        void DCDElevatorEvents_Add(DCDElevatorEvent elevatorEvent);

        Task DCDElevatorEvents_AddAsync(DCDElevatorEvent elevatorEvent, CancellationToken ct = default);

        void DCDElevatorEvents_Delete(DCDElevatorEvent elevatorEvent);

        Task DCDElevatorEvents_DeleteAsync(DCDElevatorEvent elevatorEvent, CancellationToken ct = default);

        /// <summary>
        /// The DoorID filter is optional and defaults to null, and the result is an IList of
        /// DCDElevatorEvent.
        /// </summary>
        IList<DCDElevatorEvent> DCDElevatorEvents_GetList(int? DoorID = null);

        Task<IList<DCDElevatorEvent>> DCDElevatorEvents_GetListAsync(int? DoorID = null, CancellationToken ct = default);
    }
}
