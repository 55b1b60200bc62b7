/*
 * Cancellable client for hot command groups: Add returns an int, GetList returns a sequence of
 * groups, Get fetches one by ID, and Update and Delete return nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IHotCommandGroups
    {
        Task<int> Add(HotCommandGroup command, CancellationToken token = default);
        Task<IEnumerable<HotCommandGroup>> GetList(CancellationToken token = default);
        Task Update(HotCommandGroup command, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task<HotCommandGroup> Get(int ID, CancellationToken token = default);
    }
}
