/*
 * Asynchronous add, list, update and delete of AssaAbloyController records, with a CheckForDelete
 * query keyed by the same int ID as Delete.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;

public interface IControllers
{
    Task<int> Add(AssaAbloyController Controller, CancellationToken token = default);
    /// <summary>
    /// The result is a nullable string, so callers must handle null as a possible answer.
    /// </summary>
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<AssaAbloyController>> GetList(CancellationToken token = default);
    Task Update(AssaAbloyController Controller, CancellationToken token = default);
}
