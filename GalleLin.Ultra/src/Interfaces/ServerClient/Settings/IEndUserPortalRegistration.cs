/*
 * Asynchronous contract to load and save the end-user portal registration, and to submit it
 * through ProductRegistration, which returns a string.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IEndUserPortalRegistration
    {
        Task<EndUserPortalRegistration> Get(CancellationToken token = default);

        Task Save(EndUserPortalRegistration registration, CancellationToken token = default);

        Task<string> ProductRegistration(EndUserPortalRegistration registration, CancellationToken token = default);
    }

}
