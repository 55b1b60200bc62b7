/*
 * Asynchronous add, delete, list and update of MobileLockOneGateway records, each with an optional
 * cancellation token. Add yields an int and Delete takes an int id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;

public interface IMobileLockOneGateways
{
    Task<int> Add(MobileLockOneGateway gateway, CancellationToken token = default);
    Task Delete(int id, CancellationToken token = default);
    Task<IEnumerable<MobileLockOneGateway>> GetList(CancellationToken token = default);
    Task Update(MobileLockOneGateway gateway, CancellationToken token = default);
}
