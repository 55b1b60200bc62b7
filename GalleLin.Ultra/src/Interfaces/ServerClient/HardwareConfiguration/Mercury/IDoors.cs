/*
 * Asynchronous add, delete, list and update of MercuryDoor records. Add yields an int and Delete
 * takes an int ID.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;

public interface IDoors
{
    Task<int> Add(MercuryDoor Door, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<MercuryDoor>> GetList(CancellationToken token = default);
    Task Update(MercuryDoor Door, CancellationToken token = default);
}
