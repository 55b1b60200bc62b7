/*
 * Cancellable client for event colour schemes. Add returns an int, and Get has two overloads, by
 * ID or by SessionID plus ID. The string first parameter keeps a call with a single int
 * unambiguous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IEventColorSchemes
    {
        Task<int> Add(EventColorScheme schema, CancellationToken token = default);
        Task<IEnumerable<EventColorScheme>> GetList(CancellationToken token = default);
        Task<EventColorScheme> Get(int ID, CancellationToken token = default);
        Task<EventColorScheme> Get(string SessionID, int ID, CancellationToken token = default);
        Task Update(EventColorScheme schema, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
    }
}
