/*
 * Minimal asynchronous start and stop contract, extended by IService.
 */
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IStartStop
    {
        Task Start();
        Task Stop();
    }
}
