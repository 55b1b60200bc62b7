using System;
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Historical Logs interface
    /// </summary>
    public interface IHistoricalLogs
    {
        /// <summary>
        /// Delete records by date time and file name
        /// </summary>
        /// <param name="StartDate">Start date</param>
        /// <param name="EndDate">End date</param>
        /// <param name="FileName">File name</param>
        void HistoricalLog_Delete(
            DateTime StartDate,
            DateTime EndDate,
            string FileName);

        /// <summary>
        /// Delete records by date time and file name async
        /// </summary>
        /// <param name="StartDate">Start date</param>
        /// <param name="EndDate">End date</param>
        /// <param name="FileName">File name</param>
        /// <param name="ct">Сancellation token</param>
        Task HistoricalLog_DeleteAsync(
            DateTime StartDate,
            DateTime EndDate,
            string FileName,
            CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Get historical logs list by date time
        /// </summary>
        /// <param name="StartDate">Start date</param>
        /// <param name="EndDate">End date</param>
        /// <returns>History logs</returns>
        IList<HistoricalLog> HistoricalLog_GetList(DateTime StartDate, DateTime EndDate);

        /// <summary>
        /// Get historical logs list by date time async
        /// </summary>
        /// <param name="StartDate">Start date</param>
        /// <param name="EndDate">End date</param>
        /// <param name="ct">Сancellation token</param>
        /// <returns>History logs</returns>
        Task<IList<HistoricalLog>> HistoricalLog_GetListAsync(DateTime StartDate, DateTime EndDate, CancellationToken ct = default(CancellationToken));


        /// <summary>
        ///  search events in currrent events and log file in specified date range 
        /// </summary>
        /// <param name="FromDate">Start datetime</param>
        /// <param name="ToDate">End datetime</param>
        /// <param name="SearchString">Search string
        /// some substring
        /// In XML string
        /// card (004540921)
        /// FC (231)
        /// </param>
        /// <param name="CategoriesFilter">OperationEvent,AlarmEvent,IncidentEvent,SystemErrorEvent</param>
        /// <param name="Tenants">Tenans IDs List</param>
        /// <param name="IsAlarm">is alarm</param>
        /// <param name="ObjectID">Object id</param>
        /// <param name="ObjectTypeID">Object type</param>
        /// <returns>Historical logs</returns>
        IList<HistoricalLog> HistoricalLog_Search(DateTime FromDate, 
            DateTime ToDate, 
            string SearchString = null, 
            string CategoriesFilter = null, 
            string Tenants = null, 
            bool? IsAlarm = null, 
            int? ObjectID = null, 
            Common.ObjectType? ObjectTypeID = null);

        /// <summary>
        ///  search events in currrent events and log file in specified date range async
        /// </summary>
        /// <param name="FromDate">Start datetime</param>
        /// <param name="ToDate">End datetime</param>
        /// <param name="SearchString">Search string
        /// some substring
        /// In XML string
        /// card (004540921)
        /// FC (231)
        /// </param>
        /// <param name="CategoriesFilter">OperationEvent,AlarmEvent,IncidentEvent,SystemErrorEvent</param>
        /// <param name="Tenants">Tenans IDs List</param>
        /// <param name="IsAlarm">is alarm</param>
        /// <param name="ObjectID">Object id</param>
        /// <param name="ObjectTypeID">Object type</param>
        /// <param name="ct">Сancellation token</param>
        /// <returns>Historical logs</returns>
        Task<IList<HistoricalLog>> HistoricalLog_SearchAsync(DateTime FromDate,
            DateTime ToDate,
            string SearchString = null,
            string CategoriesFilter = null,
            string Tenants = null,
            bool? IsAlarm = null, 
            int? ObjectID = null, 
            Common.ObjectType? ObjectTypeID = null,
            CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<HistoricalLogExtractor>> HistoricalLogExtractorLog_GetList(DateTime startDate, DateTime endDate);
    }
}
