/*
 * Declares add, delete and list operations on DCDDoorEvent records, each as a blocking method
 * paired with a Task-returning version that accepts an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDDoorEvents
    {
        void DCDDoorEvents_Add(DCDDoorEvent doorEvent);

        Task DCDDoorEvents_AddAsync(DCDDoorEvent doorEvent, CancellationToken ct = default);

        void DCDDoorEvents_Delete(DCDDoorEvent doorEvent);

        Task DCDDoorEvents_DeleteAsync(DCDDoorEvent doorEvent, CancellationToken ct = default);

        /// <summary>
        /// The DoorID filter is optional and defaults to null.
        /// </summary>
        IList<DCDDoorEvent> DCDDoorEvents_GetList(int? DoorID = null);

        Task<IList<DCDDoorEvent>> DCDDoorEvents_GetListAsync(int? DoorID = null, CancellationToken ct = default);
    }
}
