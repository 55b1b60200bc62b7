/*
 * Contract for historical log reports: by time range with record type, text and category filters,
 * by a single object, or by operator history. Each report is scoped to a company and operator,
 * receives a web base path, and returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IHistoricalLog
    {
        Task<bool> GetHistoricalLog(int companyID, int operatorID, System.DateTime StartTime, System.DateTime EndTime, ViewHistoricalLogRecordsType ViewRecordsType, string TextFilter, List<FilterCategory> SelectedCategories, string webBasePath);
        Task<bool> GetHistoricalByObjectLog(int companyID, int operatorID, System.DateTime StartTime, System.DateTime EndTime, ObjectType ObjectTypeID, int ObjectID, string webBasePath);
        Task<bool> rpt_OperatorHistoryByDate(int CompanyID, int OperatorID, System.DateTime StartTime, System.DateTime EndTime, IEnumerable<int> Operators, string webBasePath);
    }
}
