/*
 * Asynchronous add, delete, list and update of LanlatoHub records. Add yields an int and Delete
 * takes an int id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;

public interface ILanlatoHubs
{
    Task<int> Add(LanlatoHub hub, CancellationToken token = default);
    Task Delete(int id, CancellationToken token = default);
    Task<IEnumerable<LanlatoHub>> GetList(CancellationToken token = default);
    Task Update(LanlatoHub hub, CancellationToken token = default);
}
