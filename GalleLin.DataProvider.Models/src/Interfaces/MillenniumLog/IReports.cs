using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Report queries that run over log data.
    /// </summary>
    public interface IReports
    {
        /// <summary>
        /// Returns Operator History Report
        /// </summary>
        /// <param name="StartDate">Start date</param>
        /// <param name="EndDate">End date</param>
        /// <param name="Operators">List of Operators IDs,Usernames
        /// can be null or empty for all Tenants
        /// 
        /// </param>
        /// <param name="Tenants">List of Tenant IDs if Operators list is empty
        /// can be null or empty for all Operator
        /// 
        /// </param>
        /// <returns>OperatorHistoryByDate list</returns>
        IList<OperatorHistoryByDate> rpt_OperatorHistoryByDate(DateTime StartDate, DateTime EndDate,
            IEnumerable<Tuple<int, string>> Operators,
            IEnumerable<int> Tenants);

        /// <summary>
        /// Async form of rpt_OperatorHistoryByDate; Operators pairs each ID with a username, and
        /// Tenants is used when Operators is empty.
        /// </summary>
        Task<IList<OperatorHistoryByDate>> rpt_OperatorHistoryByDateAsync(DateTime StartDate, DateTime EndDate,
            IEnumerable<Tuple<int, string>> Operators,
            IEnumerable<int> Tenants, CancellationToken ct = default(CancellationToken));
    }
}
