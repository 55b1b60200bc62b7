/*
 * Lists CardholderAccessHistory entries for one cardholder ID; the token is optional.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.EventMonitor
{
    public interface ICardholderAccessHistory
    {
        Task<IEnumerable<CardholderAccessHistory>> GetList(int CardholderID, CancellationToken token = default);
    }
}
