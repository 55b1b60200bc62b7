/*
 * Asynchronous add, list, update, delete and single get of DCDDoor records, plus a list of
 * DoorSchedule entries. Add and Update return a DCDDoor, while Delete returns nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IDoors
{
    Task<DCDDoor> Add(DCDDoor door, CancellationToken token = default);
    Task<IEnumerable<DCDDoor>> GetList(CancellationToken token = default);
    Task<DCDDoor> Update(DCDDoor door, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<DCDDoor> Get(int ID, CancellationToken token = default);
    /// <summary>
    /// The sequence itself is nullable, so callers must handle null as well as an empty list.
    /// </summary>
    Task<IEnumerable<DoorSchedule>?> GetSchedules(CancellationToken token = default);
}
