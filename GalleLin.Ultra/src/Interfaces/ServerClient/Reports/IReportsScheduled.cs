/*
 * Asynchronous contract for scheduled reports: listing results for a ReportScheduledGet request,
 * deleting one, and fetching one's file as a Stream. The delete and file calls take the same
 * integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using GalleLin.ClientCommon.WebServiceModels.Reports;



namespace GalleLin.Ultra.Interfaces.ServerClient.Reports
{
   

    public interface IReportsScheduled
    {
        /// <summary>
        /// The result type is written fully qualified because GalleLin.ReportCommon is not imported
        /// here.
        /// </summary>
        Task<IEnumerable<GalleLin.ReportCommon.ReportExecuteResult>> ReportScheduled_GetList(ReportScheduledGet requestData, CancellationToken token = default);

        Task ReportScheduled_Delete(int reportScheduledID, CancellationToken token = default);

        Task<Stream> ReportScheduled_GetFile(int reportScheduledID, CancellationToken token = default);
    }
    


}
