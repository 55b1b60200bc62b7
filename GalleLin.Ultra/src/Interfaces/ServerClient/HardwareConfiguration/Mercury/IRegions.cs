/*
 * Asynchronous add, delete, list and update of MercuryRegion records, each with an optional
 * cancellation token. Add yields an int.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;

public interface IRegions
{
    Task<int> Add(MercuryRegion Region, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<MercuryRegion>> GetList(CancellationToken token = default);
    Task Update(MercuryRegion Region, CancellationToken token = default);
}
