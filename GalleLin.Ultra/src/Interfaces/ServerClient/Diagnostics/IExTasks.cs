/*
 * Lists ExTaskType values as a sequence and takes only an optional cancellation token.
 */
using GalleLin.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Diagnostics
{
    public interface IExTasks
    {
        Task<IEnumerable<ExTaskType>> GetList(CancellationToken token = default);
    }
}
