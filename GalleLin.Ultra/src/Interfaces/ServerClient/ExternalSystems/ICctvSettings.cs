/*
 * Reads and saves CctvSettings, and a third method returns a separate string identifier; all three
 * calls take an optional token.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems
{
    public interface ICctvSettings
    {
        Task<CctvSettings> Get(CancellationToken token = default);
        Task Save(CctvSettings settings, CancellationToken token = default);
        Task<string> DigitalWatchdogCloudId(CancellationToken token = default);
    }
}
