/*
 * Asynchronous list, update and delete of AssaAbloyReader records, each with an optional
 * cancellation token. No Add operation is declared.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;

public interface IReaders
{
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<AssaAbloyReader>> GetList(CancellationToken token = default);
    Task Update(AssaAbloyReader Reader, CancellationToken token = default);
}
