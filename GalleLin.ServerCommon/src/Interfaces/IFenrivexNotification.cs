/*
 * Service that acts per company on the Fenrivex client: it handles TickedChanged, reports whether
 * the client is connected, synchronises cards, stops the client, and restarts.
 */
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IFenrivexNotification : IService
    {
        Task TickedChanged(int CompanyID);
        Task<bool> IsConnected(int CompanyID);
        Task CardSynchronize(int CompanyID);
        Task StopFenrivexClient(int CompanyID);
        Task Restart();
    }
}
