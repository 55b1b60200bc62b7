/*
 * Exposes a cancellation token and its source for stopping a process.
 */
using System.Threading;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IProcessControl
    {
        CancellationToken Token { get; }
        CancellationTokenSource TokenSource { get; }

    }
}
