/*
 * Fetches a sequence of ComponentVersion entries, with no filter and only an optional cancellation
 * token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Diagnostics
{
    public interface IComponentVersion
    {
        Task<IEnumerable<ComponentVersion>> Get(CancellationToken token = default);
    }
}
