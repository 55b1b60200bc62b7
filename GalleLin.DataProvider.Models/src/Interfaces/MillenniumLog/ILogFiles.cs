using System;
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Log Files
    /// </summary>
    public interface ILogFiles
    {
        /// <summary>
        /// Get Log File List
        /// </summary>
        /// <param name="StartDate">Start Date</param>
        /// <param name="EndDate">End Date</param>
        /// <returns>Log File List</returns>
        IList<LogFile> LogFiles_GetList(DateTime? StartDate = null, DateTime? EndDate = null);

        /// <summary>
        /// Get Log File List async.
        /// </summary>
        /// <param name="StartDate">Start Date</param>
        /// <param name="EndDate">End Date</param>
        /// <param name="ct"><param>Сancellation token</param></param>
        /// <returns>Log File List</returns>
        Task<IList<LogFile>> LogFiles_GetListAsync(
            DateTime? StartDate = null,
            DateTime? EndDate = null,
            CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Delete Log File by ID
        /// </summary>
        /// <param name="ID">Log File ID</param>
        void LogFiles_Delete(int ID);

        /// <summary>
        /// Delete Log File by ID async
        /// </summary>
        /// <param name="ID">Log File ID</param>
        /// <param name="ct"><param>Сancellation token</param></param>
        Task LogFiles_DeleteAsync(
            int ID,
            CancellationToken ct = default(CancellationToken));


        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<LogFile>> GetList(DateTime startDate, DateTime endDate, string[] tenants, bool getCounters);
        Task<string> LogFiles_GetEarlierInfo(DateTime dateTime);
    }
}
