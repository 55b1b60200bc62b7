/*
 * Asynchronous contract to read the favorite devices and send a set back in one Update call, with
 * no add or delete for single items.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{


    public interface IFavoriteDevices
    {
        Task<IEnumerable<FavoriteDevice>> GetList(CancellationToken token = default);

        Task Update(IEnumerable<FavoriteDevice> favoriteDevices, CancellationToken token = default);
    }

}
