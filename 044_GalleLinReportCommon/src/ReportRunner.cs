using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using GalleLin.ClientCommon.WebServiceModels.Reports;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// Builds reports from the layouts in this assembly and the data of IReportData. Registered as
    /// a transient service by the client (059) and the report server (045); its assembly is
    /// trusted for layout deserialization in DevExpressSetTrustAssembly.
    /// </summary>
    public class ReportRunner
    {
        /// <summary>
        /// Builds the report of the type with the filter values the report screen collected. No
        /// report builder (layouts, data runners) stands in this repository, so it throws
        /// NotImplementedException, which the report screen shows as a message.
        /// </summary>
        public Task<XtraReport> GetReport(ReportType reportType, Dictionary<string, object?> filters)
        {
            throw new NotImplementedException($"The report \"{reportType.Name}\" cannot be built: no report builder is available.");
        }
    }
}
