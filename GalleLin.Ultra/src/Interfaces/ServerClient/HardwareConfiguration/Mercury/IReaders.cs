/*
 * Asynchronous add, list, update and delete of MercuryReader records, with a CheckForDelete query
 * keyed by the same int ID as Delete.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Ultra.ViewModels;
using GalleLin.Ultra.ViewModels.Mercury;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;

public interface IReaders
{
    Task<int> Add(MercuryReader Reader, CancellationToken token = default);
    /// <summary>
    /// The result is a nullable string, so callers must handle null.
    /// </summary>
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<MercuryReader>> GetList(CancellationToken token = default);
    Task Update(MercuryReader Reader, CancellationToken token = default);
}
