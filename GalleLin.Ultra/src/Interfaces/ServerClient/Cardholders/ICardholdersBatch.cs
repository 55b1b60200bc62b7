/*
 * Batch calls keyed by sequences of cardholder IDs. Update takes the IDs plus one TemplateID and
 * returns Cardholder objects, and Delete takes the IDs. BatchAdd takes one VisitorBatchAdd and
 * returns CardholderBase items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholdersBatch
    {
        Task<IEnumerable<Cardholder>> Update(IEnumerable<int> ids, int TemplateID, CancellationToken token = default);
        Task Delete(IEnumerable<int> ids, CancellationToken token = default);
        Task<IEnumerable<CardholderBase>> BatchAdd(VisitorBatchAdd BatchAddData, CancellationToken token = default);
    }
}
