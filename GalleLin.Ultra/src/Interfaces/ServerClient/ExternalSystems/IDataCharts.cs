/*
 * Asynchronous list, add, update and delete operations over DataChart records, each with an
 * optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IDataCharts
{
    Task<IEnumerable<DataChart>> GetList(CancellationToken token = default);
    /// <summary>
    /// Add yields an int and Delete is keyed by an int ID, so records are addressed by integer.
    /// </summary>
    Task<int> Add(DataChart dataChart, CancellationToken token = default);
    Task Update(DataChart dataChart, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
}
