/*
 * Asynchronous add, list, update and delete of AssaAbloyDoor records. Add yields an int and Delete
 * takes an int ID.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;

public interface IDoors
{
    Task<int> Add(AssaAbloyDoor door, CancellationToken token = default);
    Task<IEnumerable<AssaAbloyDoor>> GetList(CancellationToken token = default);
    Task Update(AssaAbloyDoor door, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
}
