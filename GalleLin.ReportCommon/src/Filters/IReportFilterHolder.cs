/*
 * Sets up filters asynchronously for a report type from string values, collects their parameters
 * as a name-to-object dictionary, and carries a relative-date-ranges switch.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels.Reports;

namespace GalleLin.ReportCommon.Filters
{
    public interface IReportFilterHolder
    {
        Task ActivateFilters(ReportType reportType, Dictionary<string, string> values);
        Dictionary<string, object> CollectFilterParams();
        bool RelativeDateRanges { get; set; }
    }
}
