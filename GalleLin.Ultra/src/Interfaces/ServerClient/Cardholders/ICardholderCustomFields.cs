/*
 * Cancellable client for cardholder custom fields. Add returns an int and Update returns nothing.
 * CheckForDelete yields a string for the ID that Delete takes, and Get lists the fields without
 * taking any filter parameter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholderCustomFields
    {
        Task<int> Add(CardholderCustomField customField, CancellationToken token = default);
        Task<string> CheckForDelete(int ID, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task<IEnumerable<CardholderCustomField>> Get(CancellationToken token = default);
        Task Update(CardholderCustomField customField, CancellationToken token = default);

    }
}
