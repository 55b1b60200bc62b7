/*
 * Asynchronous contract for operator levels: getting one, listing, adding, updating and deleting,
 * plus CheckForDelete, which returns a string for an ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IOperatorLevels
    {
        /// <summary>
        /// SessionID comes after the token, so passing it needs either a token as well or a named
        /// argument, as in Get(5, SessionID: s).
        /// </summary>
        Task<OperatorLevel> Get(int OperatorLevelID,CancellationToken token = default, string SessionID = null);

        Task<IEnumerable<OperatorLevel>> GetList(CancellationToken token = default);

        Task<int> Add(OperatorLevel level, CancellationToken token = default);

        Task Update(OperatorLevel level, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task<string> CheckForDelete(int ID, CancellationToken token = default);
    }

}
