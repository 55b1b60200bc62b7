/*
 * Asynchronous add, list, update, delete and single get of DCDRcdRelay records, each with an
 * optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IRcdRelays
{
    Task<int> Add(DCDRcdRelay RcdRelay, CancellationToken token = default);
    Task<IEnumerable<DCDRcdRelay>> GetList(CancellationToken token = default);
    Task Update(DCDRcdRelay RcdRelay, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<DCDRcdRelay> Get(int ID, CancellationToken token = default);
    /// <summary>
    /// This query is keyed by a site ID rather than a relay ID and returns a SiteEventAlarms
    /// object.
    /// </summary>
    Task<SiteEventAlarms> GetDeviceEventsAlarms(int SiteID, CancellationToken token = default);
}
