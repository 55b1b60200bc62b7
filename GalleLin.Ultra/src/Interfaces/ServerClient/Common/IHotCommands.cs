/*
 * Cancellable client for hot commands. Compared with IHotCommandGroups, it has no single Get but
 * adds CheckForDelete, which returns a string for the ID that Delete takes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IHotCommands
    {
        Task<int> Add(HotCommand command, CancellationToken token = default);
        Task<IEnumerable<HotCommand>> GetList(CancellationToken token = default);
        Task Update(HotCommand command, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task<string> CheckForDelete(int ID, CancellationToken token = default);
    }
}
