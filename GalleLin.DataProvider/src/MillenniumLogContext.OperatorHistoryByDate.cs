/*
 * Calls two stored procedures. One returns operator history rows filtered by object IDs, tenant
 * IDs and a date range. The other lists log databases within an optional date range. The object
 * and tenant arrays are turned into XML strings and sent as string parameters. The sync and async
 * history methods build identical parameters and differ only in the execute call.
 */
using Microsoft.Data.SqlClient;

// using GalleLin.DataProvider.Common; (namespace defined nowhere; see UsingNamespaces.cs)
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces.Common;
// using GalleLin.DataProvider.Common.Npgsql; (namespace defined nowhere; see UsingNamespaces.cs)
using Common;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.Enums;
using GalleLin.Common.Enums;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable, IAlarmHistory, IAlarms, ICardholderAccessHistory, IEventCategories, IEventTypes, IEvents, IHistoricalLogs, ILogFiles, IRebuldIndexes, IObjectTypes, IRoutings, ITenants, IDashboard, IReports, ILogDatabases, IActiveCards
    {
        /// <summary>
        /// Each ID becomes an &lt;i&gt; element inside &lt;list&gt;, so ObjectIDs {3, 7} is sent as
        /// "&lt;list&gt;&lt;i&gt;3&lt;/i&gt;&lt;i&gt;7&lt;/i&gt;&lt;/list&gt;", and an empty array
        /// is sent as "&lt;list&gt;&lt;/list&gt;". Tenant IDs are added unchanged as the element
        /// text. A null array throws when Select runs.
        /// </summary>
        public IEnumerable<OperatorHistoryByDate> OperatorHistoryByDate(int[] ObjectIDs, string[] TenantIDs, DateTime StartDate, DateTime EndDate)
        {
            return this
                .LoadStoredProc("HistoricalLog_OperatorsHistoryByDate")
                .WithSqlParam("ObjectXml", DbType.String, paramValue: new StringBuilder("<list>").Append(ObjectIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("TenantsXml", DbType.String, paramValue: new StringBuilder("<list>").Append(TenantIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("StartDate", DbType.DateTime, paramValue: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, paramValue: EndDate)
                .ExecuteStoredProc<OperatorHistoryByDate>();
        }

        /// <summary>
        /// Sends the same parameters as OperatorHistoryByDate, so keep the two methods in step if
        /// the procedure's parameters change.
        /// </summary>
        public async Task<IList<OperatorHistoryByDate>> OperatorHistoryByDateAsync(int[] ObjectIDs, string[] TenantIDs, DateTime StartDate, DateTime EndDate)
        {
            return await this
                .LoadStoredProc("HistoricalLog_OperatorsHistoryByDate")
                .WithSqlParam("ObjectXml", DbType.String, paramValue: new StringBuilder("<list>").Append(ObjectIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("TenantsXml", DbType.String, paramValue: new StringBuilder("<list>").Append(TenantIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("StartDate", DbType.DateTime, paramValue: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, paramValue: EndDate)
                .ExecuteStoredProcAsync<OperatorHistoryByDate>();
        }

        /// <summary>
        /// Null start or end dates are passed to the procedure as they are.
        /// </summary>
        public async Task<IList<LogDatabase>> LogDatabases_GetListAsync(DateTime? StartDate, DateTime? EndDate)
        {
            // Stays null if the reader callback never assigns it, which is why the return falls
            // back to an empty list.
            IList<LogDatabase> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("LogDatabases_GetList")
                .WithSqlParam("StartDate", DbType.DateTime, paramValue: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, paramValue: EndDate)
                ;

            // Reads the single result set into the list inside the callback. Passing
            // Int32.MaxValue as RowsToRead sets the row limit as high as an int allows.
            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<LogDatabase>(RowsToRead: Int32.MaxValue).ConfigureAwait(false), CommandBehavior.SingleResult).ConfigureAwait(false);

            logger.LogDebug($"ObjectTypes_GetList @StartDate={StartDate}, @EndDate={EndDate}");
            // Callers get an empty list rather than null when nothing was read.
            return result ?? new List<LogDatabase>();
        }

    }
}
