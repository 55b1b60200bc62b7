/*
 * Asynchronous read-only contract that lists report types and report categories. Neither method
 * takes filter arguments, only an optional CancellationToken.
 */
using GalleLin.ClientCommon.WebServiceModels.Reports;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.Reports
{

    public interface IReportTypes
    {
        Task<IEnumerable<ReportType>> GetList(CancellationToken token = default);

        Task<IEnumerable<ReportCategory>> CategoriesGetList(CancellationToken token = default);
    }

}
