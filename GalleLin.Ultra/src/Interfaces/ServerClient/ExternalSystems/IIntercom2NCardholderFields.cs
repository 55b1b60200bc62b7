/*
 * An asynchronous get and update for a single Intercom2N_CardholderFields object, each with an
 * optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IIntercom2NCardholderFields
{
    Task<Intercom2N_CardholderFields> Get(CancellationToken token = default);
    Task Update(Intercom2N_CardholderFields settings, CancellationToken token = default);
}
