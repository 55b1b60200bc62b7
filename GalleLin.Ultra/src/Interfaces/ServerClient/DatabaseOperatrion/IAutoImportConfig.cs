/*
 * Reads and writes AutoImportConfig: Get takes no ID, and Update returns nothing.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion
{
    public interface IAutoImportConfig
    {
        Task<AutoImportConfig> Get(CancellationToken token = default);
        Task Update(AutoImportConfig config, CancellationToken token = default);
    }
}
