/*
 * Asynchronous contract to add, list, update and delete holidays, with deletion by integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{


    public interface IHolidays
    {
        /// <summary>
        /// Returns an int, while Update sends the whole Holiday and returns nothing.
        /// </summary>
        Task<int> Add(Holiday holiday, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task<IEnumerable<Holiday>> GetList(CancellationToken token = default);

        Task Update(Holiday holiday, CancellationToken token = default);
    }

}
