/*
 * Asynchronous add, list, update and delete of DCDSite records, with a CheckForDelete query, plus
 * a call that moves a site to another tenant.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface ISites
{
    Task<int> Add(DCDSite DCDSite, CancellationToken token = default);
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<IEnumerable<DCDSite>> GetList(CancellationToken token = default);
    Task Update(DCDSite DCDSite, CancellationToken token = default);
    /// <summary>
    /// Both IDs are ints and the call returns no value.
    /// </summary>
    Task ChangeTenant(int SiteID, int TenantID, CancellationToken token = default);
}
