/*
 * Declares the data-access contract for door card-format records. Each operation comes as a
 * blocking method and a Task-returning twin that takes an optional CancellationToken. A separate
 * Emergency group handles a door's emergency card formats, keyed by door id.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDDoorCardFormats
    {
        void DCDDoorCardFormats_Add(DCDDoorCardFormat cardFormat);

        Task DCDDoorCardFormats_AddAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default);

        void DCDDoorCardFormats_Delete(DCDDoorCardFormat cardFormat);

        Task DCDDoorCardFormats_DeleteAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default);

        /// <summary>
        /// DoorID is optional and defaults to null, and the result is an IList of DCDDoorCardFormat
        /// records.
        /// </summary>
        IList<DCDDoorCardFormat> DCDDoorCardFormats_GetList(int? DoorID = null);

        Task<IList<DCDDoorCardFormat>> DCDDoorCardFormats_GetListAsync(int? DoorID = null, CancellationToken ct = default);

        /// <summary>
        /// Unlike the plain list, the emergency list requires a DoorID and returns int values
        /// rather than full records.
        /// </summary>
        IList<int> DCDDoorCardFormatsEmergency_GetList(int DoorID);

        Task<IList<int>> DCDDoorCardFormatsEmergency_GetListAsync(int DoorID, CancellationToken ct = default);

        /// <summary>
        /// IsEmergency is a nullable flag that defaults to null and sits alongside the required
        /// DoorID.
        /// </summary>
        void DCDDoorCardFormatsEmergency_Delete(int DoorID, bool? IsEmergency = null);

        Task DCDDoorCardFormatsEmergency_DeleteAsync(int DoorID, bool? IsEmergency = null, CancellationToken ct = default);

        void DCDDoorCardFormatsEmergency_Add(DCDDoorCardFormat cardFormat);

        Task DCDDoorCardFormatsEmergency_AddAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default);
    }
}
