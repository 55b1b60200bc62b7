/*
 * Asynchronous get and save of TableauSettings, plus two calls that take a TableauAccount and both
 * yield a TableauResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ExTasks.Tableau.Common;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface ITableauSettings
{
    Task<TableauSettings> Get(CancellationToken token = default);
    Task Save(TableauSettings settings, CancellationToken token = default);
    Task<TableauResponse> GetProjects(TableauAccount account, CancellationToken token = default);
    Task<TableauResponse> ValidateCredential(TableauAccount account, CancellationToken token = default);
}
