using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Diagnostics
{
    /// <summary>
    /// FENRIVEX connection state and restart.
    /// </summary>
    public interface IUMC
    {
        Task<bool> IsConnected(CancellationToken token = default);
        Task Restart(CancellationToken token = default);
    }
}
