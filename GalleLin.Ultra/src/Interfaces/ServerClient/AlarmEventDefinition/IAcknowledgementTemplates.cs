/*
 * Asynchronous client for acknowledgement templates with get, add, update and delete, each
 * cancellable through an optional token. Add returns a template while Update returns nothing.
 * CheckForDelete yields a string for the same ID that Delete takes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IAcknowledgementTemplates
    {
        Task<IEnumerable<AcknowledgementTemplate>> Get(CancellationToken token = default);
        Task<AcknowledgementTemplate> Add(AcknowledgementTemplate template, CancellationToken token = default);
        Task Update(AcknowledgementTemplate template, CancellationToken token = default);
        Task<string> CheckForDelete(int ID, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
    }
}
