/*
 * Asynchronous contract to load and save the folders configuration as one whole object. Both calls
 * accept an optional CancellationToken.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IFoldersConfiguration
    {




        Task<FoldersConfiguration> Get(CancellationToken token = default);

        Task Save(FoldersConfiguration settings, CancellationToken token = default);
    }

}
