/*
 * Asynchronous contract to load and save the events-for-card-expiration settings as one object.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IEventsForCardsExpiration
    {
        Task<EventsForCardsExpirationSettings> Get(CancellationToken token = default);

        Task Save(EventsForCardsExpirationSettings events, CancellationToken token = default);
    }

}
