/*
 * Asynchronous contract to read event colors as a list and save them back as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;


namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IEventColors
    {
        /// <summary>
        /// Returns a mutable List rather than an IEnumerable, and the optional SessionID comes
        /// before the token.
        /// </summary>
        Task<List<EventColor>> GetList(string SessionID = null, CancellationToken token = default);

        Task Save(IEnumerable <EventColor> colors,CancellationToken token = default);
    }

}
