/*
 * Asynchronous get, update, add and delete of Tenant records, with a CheckForDelete query
 * returning a nullable string.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration;

public interface ITenants
{
    Task<IEnumerable<Tenant>> Get(CancellationToken token = default);
    Task Update(Tenant tenant, CancellationToken token = default);
    /// <summary>
    /// Add returns no value, so it yields no ID.
    /// </summary>
    Task Add(Tenant tenant, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
}
