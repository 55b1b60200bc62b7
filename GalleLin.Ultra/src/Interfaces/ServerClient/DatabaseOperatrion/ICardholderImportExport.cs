/*
 * Exports, imports and deletes cardholders, each driven by its own settings object and each
 * returning a bool; the token is optional on all three.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

namespace GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion
{
    public interface ICardholderImportExport
    {
        Task<bool> Export(CardholdersExportSettings ExportSettings, CancellationToken token = default);
        Task<bool> Import(CardholdersImportSettings ImportSettings, CancellationToken token = default);
        Task<bool> Delete(CardholdersDeleteSettings DeleteSettings, CancellationToken token = default);
    }
}
