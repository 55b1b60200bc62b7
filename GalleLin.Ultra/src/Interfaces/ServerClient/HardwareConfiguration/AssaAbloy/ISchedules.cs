/*
 * Asynchronous add, list, update and delete of AssaAbloySchedule records, with a CheckForDelete
 * query keyed by the same int ID as Delete.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;

public interface ISchedules
{
    Task<int> Add(AssaAbloySchedule Schedule, CancellationToken token = default);
    /// <summary>
    /// The result is a nullable string, so callers must handle null as a possible answer.
    /// </summary>
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<AssaAbloySchedule>> GetList(CancellationToken token = default);
    Task Update(AssaAbloySchedule Schedule, CancellationToken token = default);
}
