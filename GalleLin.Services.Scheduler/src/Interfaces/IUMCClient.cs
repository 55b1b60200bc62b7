/*
 * A per-company client connection: connect, reconnect with a token, close, check state, and
 * synchronise cards.
 */
using System.Threading.Tasks;

namespace GalleLin.Services.Scheduler.Interfaces
{
    public interface IUMCClient
    {
        int CompanyID { get; }
        Task Close();
        Task Connect();
        bool IsConnected();
        Task Reconnect(string Token);
        Task CardSynchronize();
    }
}
