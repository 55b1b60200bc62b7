/*
 * Asynchronous add, list, update and delete of MercuryOutput records, with a CheckForDelete query
 * keyed by the same int ID as Delete.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;

public interface IOutputs
{
    Task<int> Add(MercuryOutput Output, CancellationToken token = default);
    /// <summary>
    /// The result is a nullable string, so callers must handle null.
    /// </summary>
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<MercuryOutput>> GetList(CancellationToken token = default);
    Task Update(MercuryOutput Output, CancellationToken token = default);
}
