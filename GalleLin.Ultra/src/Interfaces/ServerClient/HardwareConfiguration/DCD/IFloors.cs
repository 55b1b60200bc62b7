/*
 * Asynchronous add, list, update, delete and single get by int ID of DCDFloor records. Add yields
 * an int rather than a DCDFloor.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IFloors
{
    Task<int> Add(DCDFloor floor, CancellationToken token = default);
    Task<IEnumerable<DCDFloor>> GetList(CancellationToken token = default);
    Task Update(DCDFloor floor, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<DCDFloor> Get(int ID, CancellationToken token = default);
}
