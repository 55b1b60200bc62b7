/*
 * Declares two asynchronous preparation steps, one taking a database name and a
 * HistoryReportFilter and one taking a data context with optional tenant and site IDs, plus
 * synchronous per-row Filter and Normalize calls.
 */
using System.Threading.Tasks;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportServerCommon.Interfaces
{
    public interface IHistoricalLogRowNormalizer
    {
        Task Prepare(string databaseName, int companyID, int operatorID, HistoryReportFilter filter);
        Task PrepareTenantsSitesDoors(IMillenniumNet millenniumContext, int companyID, int operatorID, int? tenantID, int? siteID);
        bool Filter(HistoricalLogRowReport row);
        HistoricalLogRowReport Normalize(HistoricalLogRowReport row);
    }
}
