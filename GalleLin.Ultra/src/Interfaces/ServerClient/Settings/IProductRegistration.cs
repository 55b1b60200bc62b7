/*
 * Asynchronous contract to load and save company information as one object, each call with an
 * optional CancellationToken.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IProductRegistration
    {

        Task<CompanyInformation> Get(CancellationToken token = default);

        Task Save(CompanyInformation data, CancellationToken token = default);

    }

}
