/*
 * Lists cardholder fields, with an optional SessionID, and saves them back as one sequence; Save
 * returns nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholderFields
    {
        Task<IEnumerable<CardholderField>> GetList(string SessionID = null, CancellationToken token = default);
        Task Save(IEnumerable<CardholderField> fields, CancellationToken token = default);
    }
}
