/*
 * Asynchronous contract to list, get, add, update and delete groups, with a single group addressed
 * by integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IGroups
    {
        Task<IEnumerable<Group>> GetList(CancellationToken token = default);

        Task<Group> Get(int ID, CancellationToken token = default);

        /// <summary>
        /// Returns an int, while Update takes the whole Group and returns nothing.
        /// </summary>
        Task<int> Add(Group group, CancellationToken token = default);

        Task Update(Group group, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

    }

}
