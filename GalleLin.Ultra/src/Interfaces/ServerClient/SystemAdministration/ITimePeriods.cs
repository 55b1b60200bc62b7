/*
 * Asynchronous contract for time periods: adding, getting, listing, updating, and deleting by
 * integer ID. It also has a CheckForDelete call that returns a string.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{




    public interface ITimePeriods
    {
        /// <summary>
        /// Returns an int, while Update sends the whole TimePeriod and returns nothing.
        /// </summary>
        Task<int> Add(TimePeriod timePeriod, CancellationToken token = default);

        Task<string> CheckForDelete(int ID, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task<IEnumerable<TimePeriod>> GetList(CancellationToken token = default);

        Task<TimePeriod> Get(int ID, CancellationToken token = default);

        Task Update(TimePeriod tenant, CancellationToken token = default);
    }

}
