/*
 * Asynchronous add, delete, list and update of LanlatoLock records. Add yields an int.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;

public interface ILanlatoLocks
{
    /// <summary>
    /// The @ prefix lets the C# keyword lock serve as a parameter name.
    /// </summary>
    Task<int> Add(LanlatoLock @lock, CancellationToken token = default);
    Task Delete(int id, CancellationToken token = default);
    Task<IEnumerable<LanlatoLock>> GetList(CancellationToken token = default);
    Task Update(LanlatoLock @lock, CancellationToken token = default);
}
