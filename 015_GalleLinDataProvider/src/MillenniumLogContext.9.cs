using Microsoft.Data.SqlClient;

using GalleLin.DataProvider.Common;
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
using GalleLin.DataProvider.Common.Npgsql;
using Common;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.Enums;
using GalleLin.Common.Enums;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable, IAlarmHistory, IAlarms, ICardholderAccessHistory, IEventCategories, IEventTypes, IEvents, IHistoricalLogs, ILogFiles, IRebuldIndexes, IObjectTypes, IRoutings, ITenants, IDashboard, IReports, ILogDatabases, IActiveCards
    {
        /// <summary>
        /// The nullable filters are sent as they are, so a null IsAlarm, ObjectID or ObjectTypeID
        /// goes to the procedure as an unset value. ObjectTypeID is narrowed to Int16, so the
        /// enum's values must fit in a short.
        /// </summary>
        public IEnumerable<HistoricalLog> HistoricalLog_Search(DateTime FromDate, DateTime ToDate, string SearchString, string CategoriesFilter, string Tenants, bool? IsAlarm = null, int? ObjectID = null, GalleLin.Common.ObjectType? ObjectTypeID = null)
        {
            IUltraDbCommand command = this
                .LoadStoredProc("HistoricalLog_Search")
                .WithSqlParam("FromDate", DbType.DateTime, value: FromDate)
                .WithSqlParam("ToDate", DbType.DateTime, value: ToDate)
                .WithSqlParam("SearchString", DbType.AnsiString, value: SearchString)
                .WithSqlParam("CategoriesFilter", DbType.AnsiString, value: CategoriesFilter)
                .WithSqlParam("Tenants", DbType.AnsiString, value: Tenants)
                .WithSqlParam("IsAlarm", DbType.Boolean, value: IsAlarm)
                .WithSqlParam("ObjectID", DbType.Int32, value: ObjectID)
                .WithSqlParam("ObjectTypeID", DbType.Int16, value: (short?)ObjectTypeID)
                ;

            // A search over a wide date range with text filters can run long, so the timeout is
            // set to 3600 seconds (one hour) and not left at the provider default.
            command.CommandTimeout = 3600;

            IList<HistoricalLog> result = null;

            // The result is assigned inside the reader callback, so it stays null if the callback
            // never runs; maxResults of Int32.MaxValue means the list is effectively uncapped and
            // holds every matching row in memory.
            command.ExecuteStoredProc(h => result = h.ReadToList<HistoricalLog>(maxResults: Int32.MaxValue), CommandBehavior.SingleResult);

            // The whole result set is serialized to JSON for the debug log, which costs time and
            // memory when the search returns many rows.
            logger.LogDebug("HistoricalLog_Search" + Environment.NewLine + result?.ToJson());
            // Callers get an empty list rather than null when nothing was read.
            return result ?? new List<HistoricalLog>();
        }

        /// <summary>
        /// Same query and one-hour timeout as HistoricalLog_Search; the token is passed to both the
        /// execution and the row reader so the read can stop partway through.
        /// </summary>
        public async Task<IList<HistoricalLog>> HistoricalLog_SearchAsync(DateTime FromDate, DateTime ToDate, string SearchString, string CategoriesFilter, string Tenants, bool? IsAlarm = null, int? ObjectID = null, GalleLin.Common.ObjectType? ObjectTypeID = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            IUltraDbCommand command = this
                .LoadStoredProc("HistoricalLog_Search")
                .WithSqlParam("FromDate", DbType.DateTime, value: FromDate)
                .WithSqlParam("ToDate", DbType.DateTime, value: ToDate)
                .WithSqlParam("SearchString", DbType.AnsiString, value: SearchString)
                .WithSqlParam("CategoriesFilter", DbType.AnsiString, value: CategoriesFilter)
                .WithSqlParam("Tenants", DbType.AnsiString, value: Tenants)
                .WithSqlParam("IsAlarm", DbType.Boolean, value: IsAlarm)
                .WithSqlParam("ObjectID", DbType.Int32, value: ObjectID)
                .WithSqlParam("ObjectTypeID", DbType.Int16, value: (short?)ObjectTypeID)
                ;

            command.CommandTimeout = 3600;

            IList<HistoricalLog> result = null;

            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<HistoricalLog>(maxResults: Int32.MaxValue, ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

            logger.LogDebug("HistoricalLog_Search" + Environment.NewLine + result?.ToJson());
            return result ?? new List<HistoricalLog>();
        }

        public IEnumerable<OperatorHistoryByDate> OperatorHistoryByDate(int[] ObjectIDs, string[] TenantIDs, DateTime StartDate, DateTime EndDate)
        {
            // Each ID is wrapped as <i>value</i> inside <list>…</list>, so ObjectIDs {3, 7} gives
            // "<list><i>3</i><i>7</i></list>". An empty array still yields "<list></list>", but a
            // null array throws before the procedure is called. Tenant IDs are appended without
            // any escaping, so a value holding markup characters changes the XML the procedure
            // receives.
            return this
                .LoadStoredProc("HistoricalLog_OperatorsHistoryByDate")
                .WithSqlParam("ObjectXml", DbType.String, value: new StringBuilder("<list>").Append(ObjectIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("TenantsXml", DbType.String, value: new StringBuilder("<list>").Append(TenantIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate)
                .ExecuteStoredProc<OperatorHistoryByDate>();
        }

        /// <summary>
        /// Matches OperatorHistoryByDate, builds the same XML lists, and has the same behaviour on
        /// empty or null arrays; it takes no cancellation token, unlike the other async queries in
        /// this class.
        /// </summary>
        public async Task<IList<OperatorHistoryByDate>> OperatorHistoryByDateAsync(int[] ObjectIDs, string[] TenantIDs, DateTime StartDate, DateTime EndDate)
        {
            return await this
                .LoadStoredProc("HistoricalLog_OperatorsHistoryByDate")
                .WithSqlParam("ObjectXml", DbType.String, value: new StringBuilder("<list>").Append(ObjectIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("TenantsXml", DbType.String, value: new StringBuilder("<list>").Append(TenantIDs.Select(a => new StringBuilder("<i>").Append(a).Append("</i>")).Join("")).Append("</list>").ToString())
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate)
                .ExecuteStoredProcAsync<OperatorHistoryByDate>();
        }

        /// <summary>
        /// Both dates are optional and go through as nulls when unset; the meaning of an open range
        /// depends on the procedure.
        /// </summary>
        public IList<LogDatabase> LogDatabases_GetList(DateTime? StartDate, DateTime? EndDate)
        {
            IList<LogDatabase> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("LogDatabases_GetList")
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate);
            command.ExecuteStoredProc(h => result = h.ReadToList<LogDatabase>(maxResults: Int32.MaxValue), CommandBehavior.SingleResult);

            // The message names ObjectTypes_GetList even though this method runs
            // LogDatabases_GetList, so search the log by the parameters rather than by the name.
            logger.LogDebug($"ObjectTypes_GetList @StartDate={StartDate}, @EndDate={EndDate}");
            return result ?? new List<LogDatabase>();
        }

        public async Task<IList<LogDatabase>> LogDatabases_GetListAsync(DateTime? StartDate, DateTime? EndDate)
        {
            IList<LogDatabase> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("LogDatabases_GetList")
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate)
                ;

            // No cancellation token is passed here, so this query runs to completion once it has
            // started.
            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<LogDatabase>(maxResults: Int32.MaxValue).ConfigureAwait(false), CommandBehavior.SingleResult).ConfigureAwait(false);

            logger.LogDebug($"ObjectTypes_GetList @StartDate={StartDate}, @EndDate={EndDate}");
            return result ?? new List<LogDatabase>();
        }

        public IList<LogFile> LogFiles_GetList(DateTime? StartDate = null, DateTime? EndDate = null)
        {
            IList<LogFile> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("LogFiles_GetList")
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate);
            command.ExecuteStoredProc(h => result = h.ReadToList<LogFile>(maxResults: Int32.MaxValue), CommandBehavior.SingleResult);

            // Unlike the async version, this message does not include the date parameters.
            logger.LogDebug("LogFiles_GetList" + Environment.NewLine + result?.ToJson());
            return result ?? new List<LogFile>();
        }

        public async Task<IList<LogFile>> LogFiles_GetListAsync(DateTime? StartDate = null, DateTime? EndDate = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            IList<LogFile> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("LogFiles_GetList")
                .WithSqlParam("StartDate", DbType.DateTime, value: StartDate)
                .WithSqlParam("EndDate", DbType.DateTime, value: EndDate)
                ;

            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<LogFile>(maxResults: Int32.MaxValue, ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

            logger.LogDebug($"LogFiles_GetList @StartDate={StartDate}, @EndDate={EndDate} {Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<LogFile>();
        }

        /// <summary>
        /// A null ID goes to the procedure unset; the enum is narrowed to Int16, so its values must
        /// fit in a short.
        /// </summary>
        public IList<Models.MillenniumLog.ObjectType> ObjectTypes_GetList(GalleLin.Common.ObjectType? ID)
        {
            IList<Models.MillenniumLog.ObjectType> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("ObjectTypes_GetList")
                .WithSqlParam("ID", DbType.Int16, value: (short?)ID);
            command.ExecuteStoredProc(h => result = h.ReadToList<Models.MillenniumLog.ObjectType>(maxResults: Int32.MaxValue), CommandBehavior.SingleResult);

            logger.LogDebug($"ObjectTypes_GetList @ID={ID} {Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<Models.MillenniumLog.ObjectType>();
        }

        public async Task<IList<Models.MillenniumLog.ObjectType>> ObjectTypes_GetListAsync(GalleLin.Common.ObjectType? ID, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            IList<Models.MillenniumLog.ObjectType> result = null;

            IUltraDbCommand command = this
                .LoadStoredProc("ObjectTypes_GetList")
                .WithSqlParam("ID", DbType.Int16, value: (short?)ID)
                ;

            // The token reaches both the execution and the reader, as in the other cancellable
            // queries.
            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<Models.MillenniumLog.ObjectType>(maxResults: Int32.MaxValue, ct: ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

            logger.LogDebug($"ObjectTypes_GetList @ID={ID} {Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<Models.MillenniumLog.ObjectType>();
        }

    }
}
