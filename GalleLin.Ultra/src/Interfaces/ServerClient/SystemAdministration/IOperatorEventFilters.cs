/*
 * Asynchronous contract for operator event filters: listing them, and getting, adding, updating or
 * deleting one by integer ID. It also has a CheckForDelete call that returns a string for a given
 * ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{


    public interface IOperatorEventFilters
    {
        Task<IEnumerable<OperatorEventFilter>> GetList(CancellationToken token = default);

        Task<int> Add(OperatorEventFilter filter, CancellationToken token = default);

        Task Update(OperatorEventFilter filter, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        /// <summary>
        /// Takes the same integer ID as Delete but answers with a string instead of returning
        /// nothing.
        /// </summary>
        Task<string> CheckForDelete(int ID, CancellationToken token = default);

        Task<OperatorEventFilter> Get(int ID, CancellationToken token = default);
    }

}
