/*
 * Asynchronous contract to add, update, delete and list cards view configurations, with deletion
 * by integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using System.Collections.Generic;



namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface ICardsViewConfig
    {
        /// <summary>
        /// Returns an int, unlike Update, which takes the whole config and returns nothing.
        /// </summary>
        Task<int> Add(CardsViewConfig config, CancellationToken token = default);

        Task Update(CardsViewConfig config, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task<IEnumerable<CardsViewConfig>> GetList(CancellationToken token = default);
    }

}
