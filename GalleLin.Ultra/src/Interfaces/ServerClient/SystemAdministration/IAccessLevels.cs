/*
 * Asynchronous contract for access levels: listing them, listing available devices as
 * ObjectForAccessLevel items, and getting, adding, updating or deleting one by integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IAccessLevels
    {
        Task<IEnumerable<AccessLevel>> GetList(CancellationToken token = default);

        Task<IEnumerable<ObjectForAccessLevel>> GetAvailableDevices(CancellationToken token = default);

        /// <summary>
        /// Returns an int, while Update takes the whole AccessLevel and returns nothing.
        /// </summary>
        Task<int> Add(AccessLevel accessLevel, CancellationToken token = default);

        Task Update(AccessLevel accessLevel, CancellationToken token = default);

        Task<AccessLevel> Get(int ID, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);
    }




}
