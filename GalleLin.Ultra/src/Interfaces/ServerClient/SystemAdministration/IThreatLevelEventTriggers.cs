/*
 * Asynchronous contract to read threat level event triggers as a list and write a list back in one
 * Update call.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IThreatLevelEventTriggers
    {
        Task <IEnumerable<ThreatLevelEventTrigger>> GetList(CancellationToken token = default);

        Task Update(IEnumerable<ThreatLevelEventTrigger> triggers, CancellationToken token = default);
    }

    

}
