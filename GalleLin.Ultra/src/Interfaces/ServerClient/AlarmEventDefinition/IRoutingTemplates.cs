/*
 * Cancellable client for routing templates. Unlike IAcknowledgementTemplates, both Add and Update
 * here return a RoutingTemplate, and the listing method is GetList. CheckForDelete returns a
 * string for the ID that Delete takes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IRoutingTemplates
    {
        Task<RoutingTemplate> Add(RoutingTemplate template, CancellationToken token = default);
        Task<RoutingTemplate> Update(RoutingTemplate template, CancellationToken token = default);
        Task<string> CheckForDelete(int ID, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task<IEnumerable<RoutingTemplate>> GetList(CancellationToken token = default);

    }
}
