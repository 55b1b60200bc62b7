/*
 * Runs SQL stored procedures on the log database and returns typed results for alarm history,
 * alarms, cardholder access, events, log files, tenants, routing, dashboard counters and related
 * lookups. Each method is an explicit interface implementation, so callers reach it only through a
 * reference typed as that interface, not through MillenniumLogContext itself. Every method follows
 * the same path: build filter text where needed, create a command with LoadStoredProc, bind
 * parameters with WithSqlParam, run it with ExecuteStoredProcAsync, and map the rows inside the
 * callback with ReadToListAsync. Most list methods return an empty list instead of null when
 * nothing was read.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumLog;
using Umbrella.Cls;
using FENRIVEX.Cls;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using static GalleLin.DataProvider.Models.DBConstants;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FENRIVEX.Net;
using ObjectType = GalleLin.DataProvider.Models.MillenniumLog.ObjectType;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable, IAlarmHistory, IAlarms, ICardholderAccessHistory, IEventCategories, IEventTypes, IEvents, IHistoricalLogs, ILogFiles, IRebuldIndexes, IObjectTypes, IRoutings, ITenants, IDashboard, IReports, ILogDatabases, IActiveCards
    {
        #region Alarm History
        /// <summary>
        /// Sends the integer ids to AlarmHistory_GetList_Ex as one XML parameter and returns the
        /// mapped AlarmHistory rows. Ids need no escaping because they are integers. A null array
        /// makes the foreach throw NullReferenceException before any database call.
        /// </summary>
        async Task<IList<AlarmHistory>> IAlarmHistory.GetList(int[] ids)
        {
            IUltraDbCommand command = default;
            IList<AlarmHistory> result = default;

            // For ids {3, 7} the text is <List><ID value="3" /><ID value="7" /></List>. An empty
            // array still produces <List></List>, so the procedure always gets a well-formed root
            // element.
            var idsXml = new StringBuilder();
            idsXml.Append("<List>");
            foreach (var id in ids)
                idsXml.Append($"<ID value=\"{id}\" />");
            idsXml.Append("</List>");

            if (command == null)
            {
                command = this
                .LoadStoredProc("AlarmHistory_GetList_Ex")
                .WithSqlParam("IDs", System.Data.DbType.Xml, idsXml.ToString());

                // 60 minutes gives a timeout of 3600 seconds, applied to this command only.
                command.CommandTimeout = (int)TimeSpan.FromMinutes(60).TotalSeconds; // the command may time out with high load during peak hours
            }

            // The result is assigned only inside the callback, so it stays null if the callback
            // does not run or the reader yields null. The fallback on the return line covers both
            // cases.
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<AlarmHistory>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"AlarmHistory_GetList @IDs={idsXml}", category: LogCategory.Dashboard);

            // Callers get an empty list rather than null, so they can enumerate the result without
            // a null check.
            return result ?? new List<AlarmHistory>();
        }

        /// <summary>
        /// Builds the same &lt;List&gt;&lt;ID value="…" /&gt;&lt;/List&gt; XML and uses the same
        /// 3600-second timeout as GetList, but calls AlarmHistory_GetList_WithPhotoFileName_Ex.
        /// Rows are mapped to the same AlarmHistory type.
        /// </summary>
        async Task<IList<AlarmHistory>> IAlarmHistory.GetListWithPhotoFileName(int[] ids)
        {
            IUltraDbCommand command = default;
            IList<AlarmHistory> result = default;

            var idsXml = new StringBuilder();
            idsXml.Append("<List>");
            foreach (var id in ids)
                idsXml.Append($"<ID value=\"{id}\" />");
            idsXml.Append("</List>");

            if (command == null)
            {
                command = this
                .LoadStoredProc("AlarmHistory_GetList_WithPhotoFileName_Ex")
                .WithSqlParam("IDs", System.Data.DbType.Xml, idsXml.ToString());

                command.CommandTimeout = (int)TimeSpan.FromMinutes(60).TotalSeconds; // the command may time out with high load during peak hours
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<AlarmHistory>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"AlarmHistory_GetList @IDs={idsXml}", category: LogCategory.Dashboard);

            return result ?? new List<AlarmHistory>();
        }

        /// <summary>
        /// Returns alarm history rows from GetAlarmHistoryNew, using the caller's last-seen newest
        /// log id as the starting point. No command timeout is set here, so the command's default
        /// applies.
        /// </summary>
        async Task<IList<AlarmHistory>> IAlarmHistory.GetNewAlarms(long? oldNewestLogID)
        {
            IUltraDbCommand command = default;
            IList<AlarmHistory> result = default;


            if (command == null)
            {
                // The nullable id is bound without a SetZeroIfNull callback, so a null argument is
                // passed to WithSqlParam unchanged.
                command = this
                .LoadStoredProc("GetAlarmHistoryNew")
                .WithSqlParam("oldNewestLogID", System.Data.DbType.Int64, oldNewestLogID);
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<AlarmHistory>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"GetAlarmHistoryNew");

            return result ?? new List<AlarmHistory>();
        }
        #endregion

        #region Alarms
        /// <summary>
        /// Binds only the date range and the tenant list, and returns the mapped Alarm rows, or an
        /// empty list if nothing was read.
        /// </summary>
        async Task<IList<Alarm>> IAlarms.GetList(DateTime startDate, DateTime endDate, string resultedAlarm, string[] tenants, DateTime? occurDate, int top)
        {
            IUltraDbCommand command = default;
            IList<Alarm> result = default;

            if (command == null)
            {
                // Tenants are sent as one pipe-separated string. For {"A", "B"} the value is
                // "A|B", and an empty array gives "". A null array makes string.Join throw
                // ArgumentNullException.
                command = this
                .LoadStoredProc("Alarm_GetList")
                .WithSqlParam("FromDate", System.Data.DbType.DateTime, startDate)
                .WithSqlParam("ToDate", System.Data.DbType.DateTime, endDate)
                .WithSqlParam("Tenants", System.Data.DbType.AnsiString, string.Join("|", tenants));
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<Alarm>(logger: logger).ConfigureAwait(false);
            });

            return result ?? new List<Alarm>();
        }
        #endregion

        #region Cardholder Access History
        /// <summary>
        /// Returns the single location profile for a card serial number, or null when the procedure
        /// returns no rows. SingleOrDefault throws InvalidOperationException if more than one row
        /// comes back. This method has no empty-object fallback.
        /// </summary>
        async Task<CardholderAccessHistory> ICardholderAccessHistory.GetLocationProfile(int cardSerialNbr)
        {
            IUltraDbCommand command = default;
            CardholderAccessHistory result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("CardholderAccessHistory_GetLocationProfile")
                .WithSqlParam("CardSerialNumber", System.Data.DbType.Int32, cardSerialNbr);
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = (await handler.ReadToListAsync<CardholderAccessHistory>(logger: logger).ConfigureAwait(false)).SingleOrDefault();
            });

            return result;
        }

        /// <summary>
        /// Filters access log rows by date range, tenant list, card serial number and three
        /// optional flags, and returns them mapped to CardholderAccessLog.
        /// </summary>
        async Task<IList<CardholderAccessLog>> ICardholderAccessHistory.CardholderAccessHistory_GetList(DateTime startDate, DateTime endDate, string[] tenants, int? cardSerialNumber, bool? outsideAccessPoint, bool? lastDayVisitor, bool? reverse, int top)
        {
            IUltraDbCommand command = default;
            IList<CardholderAccessLog> result = default;

            if (command == null)
            {
                // Each nullable filter is passed with a SetZeroIfNull callback applied to its
                // parameter. Tenants use the same pipe-joined form as in IAlarms.GetList, so a
                // null array throws here too.
                command = this
                .LoadStoredProc("CardholderAccessHistory_GetList")
                .WithSqlParam("StartDate", System.Data.DbType.DateTime, startDate)
                .WithSqlParam("EndDate", System.Data.DbType.DateTime, endDate)
                .WithSqlParam("Tenants", System.Data.DbType.AnsiString, string.Join("|", tenants))
                .WithSqlParam("CardSerialNumber", System.Data.DbType.Int32, cardSerialNumber, p => p.SetZeroIfNull())
                .WithSqlParam("IsOutsideAccessPoints", System.Data.DbType.Boolean, outsideAccessPoint, p => p.SetZeroIfNull())
                .WithSqlParam("IsLastDayVisitor", System.Data.DbType.Boolean, lastDayVisitor, p => p.SetZeroIfNull())
                .WithSqlParam("IsReverse", System.Data.DbType.Boolean, reverse, p => p.SetZeroIfNull());
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<CardholderAccessLog>(logger: logger).ConfigureAwait(false);
            });
            // The log line joins tenants with ", " for readability, so its text differs from the
            // "|" form actually sent to the procedure.
            this.logger.LogDebug($"CardholderAccessHistory_GetList @StartDate={startDate}, @EndDate={endDate}, @Tenants={string.Join(", ", tenants)}, @CardSerialNumber={cardSerialNumber}, @IsOutsideAccessPoint={outsideAccessPoint}, @IsLastDayVisitor={lastDayVisitor}, @IsReverse={reverse}", category: LogCategory.Dashboard);

            return result ?? new List<CardholderAccessLog>();
        }
        #endregion

        #region Event Categories
        /// <summary>
        /// Reads every event category from EventCategories_GetList. The procedure takes no
        /// parameters and the command keeps its default timeout.
        /// </summary>
        async Task<IList<EventCategory>> IEventCategories.GetList()
        {
            IUltraDbCommand command = default;
            IList<EventCategory> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("EventCategories_GetList")
                ;
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<EventCategory>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"EventCategories_GetList", category: LogCategory.Dashboard);

            return result ?? new List<EventCategory>();
        }
        #endregion

        #region Event Types
        /// <summary>
        /// Calls EventTypes_GetList without parameters. GetListByTenants below calls the same
        /// procedure with a Tenants XML parameter added.
        /// </summary>
        async Task<IList<EventType>> IEventTypes.GetList()
        {
            IUltraDbCommand command = default;
            IList<EventType> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("EventTypes_GetList")
                ;
            }
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<EventType>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"EventTypes_GetList", category: LogCategory.Dashboard);

            return result ?? new List<EventType>();
        }

        /// <summary>
        /// Returns event types limited by the given tenants, which are sent to EventTypes_GetList
        /// as a Tenants XML parameter.
        /// </summary>
        async Task<IList<EventType>> IEventTypes.GetListByTenants(string[] tenants)
        {
            IUltraDbCommand command = default;
            IList<EventType> result = default;

            // When tenants is null the builder stays empty, so an empty string is bound as the XML
            // value instead of a <Tenants> element.
            var filterTenantsXml = new StringBuilder();
            if (tenants != null)
            {
                filterTenantsXml.Append("<Tenants>");

                foreach (var item in tenants)
                {
                    // Null names are skipped. A "0" entry ends the loop, so every name after it is
                    // left out: {"A", null, "0", "B"} gives <Tenants><Tenant Name="A"
                    // /></Tenants>.
                    if (item == null) continue;
                    if (item == "0")
                        break;

                    // Each name goes through EscapeXml before it is placed inside the
                    // double-quoted Name attribute.
                    filterTenantsXml.Append($"<Tenant Name=\"{item.EscapeXml()}\" />");
                }
                filterTenantsXml.Append("</Tenants>");
            }

            if (command == null)
            {
                command = this
                .LoadStoredProc("EventTypes_GetList")
                    .WithSqlParam("Tenants", System.Data.DbType.Xml, filterTenantsXml.ToString());

            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<EventType>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"EventTypes_GetList", category: LogCategory.Dashboard);

            return result ?? new List<EventType>();
        }
        #endregion

        #region Events
        /// <summary>
        /// Reads events for a date range through GetEvents_Ex. The procedure takes a log id window,
        /// a row cap, ordering and include text, and many flags that choose which columns are
        /// returned. Tenants are sent as XML, built the same way as in
        /// IEventTypes.GetListByTenants.
        /// </summary>
        async Task<IList<Event>> IEvents.GetList(DateTime startDate, DateTime endDate, string filterEventCategory, string[] tenants, int? switchNbr, string order, string include, bool includeDescription, Int64 endLogID, int top, bool getUserData, bool getExportData, bool getEventID, Int64 startLogID, bool returnLogID, bool returnDatetimeTransaction, bool imagesOnServer, bool returnLogTable, bool returnNodeAddr, bool returnNodeNumber, bool returnTreeID, bool returnSwitch, bool returnNodeSubType)
        {
            IUltraDbCommand command = default;
            IList<Event> result = default;

            // Same rules as the tenant XML above: null tenants give an empty string, null entries
            // are skipped, and a "0" entry ends the list.
            var filterTenantsXml = new StringBuilder();
            if (tenants != null)
            {
                filterTenantsXml.Append("<Tenants>");

                foreach (var item in tenants)
                {
                    if (item == null) continue;
                    if (item == "0")
                        break;

                    filterTenantsXml.Append($"<Tenant Name=\"{item.EscapeXml()}\" />");
                }
                filterTenantsXml.Append("</Tenants>");
            }

            if (command == null)
            {
                // Parameters are bound in a fixed chain. The flag and id parameters are
                // non-nullable here, so their SetZeroIfNull callbacks receive a value in every
                // call. filterEventCategory uses SetEmptyIfNull instead.
                command = this
                .LoadStoredProc("GetEvents_Ex")
                .WithSqlParam("StartDate", System.Data.DbType.DateTime, startDate)
                .WithSqlParam("EndDate", System.Data.DbType.DateTime, endDate)
                .WithSqlParam("order", System.Data.DbType.AnsiString, order)
                .WithSqlParam("include", System.Data.DbType.AnsiString, include)
                .WithSqlParam("includeDescription", System.Data.DbType.Boolean, includeDescription)
                .WithSqlParam("getUserData", System.Data.DbType.Boolean, getUserData, p => p.SetZeroIfNull())
                .WithSqlParam("getExportData", System.Data.DbType.Boolean, getExportData, p => p.SetZeroIfNull())
                .WithSqlParam("getEventID", System.Data.DbType.Boolean, getEventID, p => p.SetZeroIfNull())
                .WithSqlParam("startLogID", System.Data.DbType.Int64, startLogID, p => p.SetZeroIfNull())
                .WithSqlParam("returnLogID", System.Data.DbType.Boolean, returnLogID, p => p.SetZeroIfNull())
                .WithSqlParam("returnDatetimeTransaction", System.Data.DbType.Boolean, returnDatetimeTransaction, p => p.SetZeroIfNull())
                .WithSqlParam("imagesOnServer", System.Data.DbType.Boolean, imagesOnServer, p => p.SetZeroIfNull())
                .WithSqlParam("returnLogTable", System.Data.DbType.Boolean, returnLogTable, p => p.SetZeroIfNull())
                .WithSqlParam("returnNodeAddr", System.Data.DbType.Boolean, returnNodeAddr, p => p.SetZeroIfNull())
                .WithSqlParam("returnNodeNumber", System.Data.DbType.Boolean, returnNodeNumber, p => p.SetZeroIfNull())
                .WithSqlParam("returnTreeID", System.Data.DbType.Boolean, returnTreeID, p => p.SetZeroIfNull())
                .WithSqlParam("returnSwitch", System.Data.DbType.Boolean, returnSwitch, p => p.SetZeroIfNull())
                .WithSqlParam("returnNodeSubType", System.Data.DbType.Boolean, returnNodeSubType, p => p.SetZeroIfNull())
                .WithSqlParam("filterEventCategory", System.Data.DbType.AnsiString, filterEventCategory, p => p.SetEmptyIfNull())
                .WithSqlParam("Tenants", System.Data.DbType.Xml, filterTenantsXml.ToString())
                .WithSqlParam("endLogID", System.Data.DbType.Int64, endLogID, p => p.SetZeroIfNull())
                .WithSqlParam("top", System.Data.DbType.Int64, top, p => p.SetZeroIfNull());

                // 20 minutes gives 1200 seconds, shorter than the 3600 seconds used for the alarm
                // history lookups.
                command.CommandTimeout = (int)TimeSpan.FromMinutes(20).TotalSeconds; // the command may time out with high load during peak hours
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<Event>(logger: logger).ConfigureAwait(false);
            });
            // Writes every bound value, including the raw tenant XML, to the debug log.
            this.logger.LogDebug($"GetEvents_Ex @StartDate={startDate}, @EndDate={endDate}, @order={order}, @include={include}, @includeDescription={includeDescription}, @getUserData={getUserData}, @getExportData={getExportData}, @getEventID={getEventID}, @startLogID={startLogID}, @returnLogID={returnLogID}, @returnDatetimeTransaction={returnDatetimeTransaction}, @imagesOnServer={imagesOnServer}, @returnLogTable={returnLogTable}, @returnNodeAddr={returnNodeAddr}, @returnNodeNumber={returnNodeNumber}, @returnTreeID={returnTreeID}, @returnSwitch={returnSwitch}, @returnNodeSubType={returnNodeSubType}, @filterEventCategory={filterEventCategory}, @Tenants={filterTenantsXml}, @endLogID={endLogID}, @top={top}");

            return result ?? new List<Event>();
        }

        /// <summary>
        /// Returns the description rows for one log id from GetEvents_Description_Ex, or an empty
        /// list if nothing was read.
        /// </summary>
        async Task<IList<Event>> IEvents.Description(Int64 id)
        {
            IUltraDbCommand command = default;
            IList<Event> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("GetEvents_Description_Ex");
            }

            // The logId parameter is attached at execution time instead of when the command is
            // built. The procedure receives the same value either way.
            await command.WithSqlParam("logId", System.Data.DbType.Int64, id).ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<Event>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"GetEvents_Description_Ex @logId={id}");

            return result ?? new List<Event>();
        }
        #endregion

        #region Historical Logs
        /// <summary>
        /// Lists historical log extractor entries between two dates. The dates are bound as
        /// DbType.DateTime and passed without any other filter.
        /// </summary>
        async Task<IList<HistoricalLogExtractor>> IHistoricalLogs.HistoricalLogExtractorLog_GetList(DateTime startDate, DateTime endDate)
        {
            IUltraDbCommand command = default;
            IList<HistoricalLogExtractor> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("HistoricalLogExtractorLog_GetList")
                .WithSqlParam("StartDate", System.Data.DbType.DateTime, startDate)
                .WithSqlParam("EndDate", System.Data.DbType.DateTime, endDate)
                ;
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<HistoricalLogExtractor>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"HistoricalLogExtractorLog_GetList @StartDate={startDate}, @EndDate={endDate}", category: LogCategory.Dashboard);

            return result ?? new List<HistoricalLogExtractor>();
        }
        #endregion

        #region Log Files
        /// <summary>
        /// Lists log files for a date range and tenant set. getCounters is sent as
        /// GetAllRecordsCount.
        /// </summary>
        async Task<IList<LogFile>> ILogFiles.GetList(DateTime startDate, DateTime endDate, string[] tenants, bool getCounters)
        {
            IUltraDbCommand command = default;
            IList<LogFile> result = default;

            if (command == null)
            {
                // Null tenants become null through ?. and are then replaced by SetEmptyIfNull, so
                // this method, unlike IAlarms.GetList, does not throw on a null tenant array.
                command = this
                .LoadStoredProc("LogFiles_GetList_Ex")
                .WithSqlParam("FromDate", System.Data.DbType.DateTime, startDate)
                .WithSqlParam("ToDate", System.Data.DbType.DateTime, endDate)
                .WithSqlParam("Tenants", System.Data.DbType.AnsiString, (tenants?.Join("|")).SetEmptyIfNull())
                .WithSqlParam("GetAllRecordsCount", System.Data.DbType.Boolean, getCounters, p => p.SetZeroIfNull());

                // 30 minutes gives 1800 seconds. The same timeout is used by
                // LogFiles_GetEarlierInfo and RebuldIndexes.
                command.CommandTimeout = (int)TimeSpan.FromMinutes(30).TotalSeconds; // the command may time out
            }
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<LogFile>(logger: logger).ConfigureAwait(false);
            });
            // Array.Empty keeps string.Join from throwing when tenants is null, so logging works
            // for the same inputs the query accepts.
            this.logger.LogDebug($"LogFiles_GetList @FromDate={startDate}, @ToDate={endDate}, @Tenants={string.Join("|", tenants ?? Array.Empty<string>())}, @GetAllRecordsCount={getCounters}", category: LogCategory.Dashboard);

            return result ?? new List<LogFile>();
        }

        /// <summary>
        /// Returns text built from the first LogFile row on or before the requested point. The
        /// result is null only if the callback never assigns it.
        /// </summary>
        async Task<string> ILogFiles.LogFiles_GetEarlierInfo(DateTime dateTime)
        {
            IUltraDbCommand command = default;
            string result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("LogFiles_GetEarlierInfo")
                .WithSqlParam("FromDate", System.Data.DbType.DateTime, dateTime);

                command.CommandTimeout = (int)TimeSpan.FromMinutes(30).TotalSeconds; // the command may time out
            }
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                // The result is an empty string if the procedure returns no rows. The
                // single LogFile row is then turned into text through its ToString.
                result = Convert.ToString((await handler.ReadToListAsync<LogFile>(logger: logger).ConfigureAwait(false)).FirstOrDefault());
            });
            this.logger.LogDebug($"LogFiles_GetEarlierInfo @FromDate={dateTime}", category: LogCategory.Dashboard);

            return result;
        }
        #endregion

        #region RebuldIndexes
        /// <summary>
        /// Runs the RebuldIndexes procedure with an 1800-second timeout and returns whatever rows
        /// it reports, mapped to RebuldIndex.
        /// </summary>
        async Task<IList<RebuldIndex>> IRebuldIndexes.RebuldIndexes()
        {
            IUltraDbCommand command = default;
            IList<RebuldIndex> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("RebuldIndexes");

                command.CommandTimeout = (int)TimeSpan.FromMinutes(30).TotalSeconds; // the command may time out
            }
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<RebuldIndex>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"RebuldIndexes");

            return result ?? new List<RebuldIndex>();
        }
        #endregion

        #region Object Types
        /// <summary>
        /// Reads all object types. ObjectType here is the MillenniumLog model, selected by the
        /// using alias at the top of the file.
        /// </summary>
        async Task<IList<ObjectType>> IObjectTypes.GetList()
        {
            IUltraDbCommand command = default;
            IList<ObjectType> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("ObjectTypes_GetList");
            }
            
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<ObjectType>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"ObjectTypes_GetList", category: LogCategory.Dashboard);

            return result ?? new List<ObjectType>();
        }
        #endregion

        #region Operator History By Date
        /// <summary>
        /// Returns operator activity between two dates, filtered by operator and tenant names, each
        /// set sent as its own XML parameter.
        /// </summary>
        async Task<IList<OperatorHistoryByDate>> IMillenniumLog.GetOperatorHistory(DateTime StartDate, DateTime EndDate, string[] operators, string[] tenants)
        {
            IUltraDbCommand command = default;
            IList<OperatorHistoryByDate> result = default;

            var operatorsXml = new StringBuilder();
            var tenantsXml = new StringBuilder();

            // Null operators give an empty string. Unlike the tenant builders above, null entries
            // are not skipped and "0" has no special meaning here. {"op1"} gives
            // <Operators><Operator Name="op1" /></Operators>.
            if (operators != null)
            {
                operatorsXml.Append("<Operators>");

                foreach (var item in operators)
                {
                    operatorsXml.Append($"<Operator Name=\"{item.EscapeXml()}\" />");
                }
                operatorsXml.Append("</Operators>");
            }


            // Built the same way as the operator XML: every entry is escaped and written, with no
            // filtering.
            if (tenants != null)
            {
                tenantsXml.Append("<Tenants>");

                foreach (var item in tenants)
                {
                    tenantsXml.Append($"<Tenant Name=\"{item.EscapeXml()}\" />");
                }
                tenantsXml.Append("</Tenants>");
            }

            if (command == null)
            {
                command = this
                .LoadStoredProc("rpt_OperatorHistoryByDate")
                .WithSqlParam("FromDate", System.Data.DbType.DateTime, StartDate)
                .WithSqlParam("ToDate", System.Data.DbType.DateTime, EndDate)
                .WithSqlParam("Operators", System.Data.DbType.Xml, operatorsXml.ToString())
                .WithSqlParam("Tenants", System.Data.DbType.Xml, tenantsXml.ToString())
                ;

                // 3600 seconds, the same as the alarm history lookups.
                command.CommandTimeout = (int)TimeSpan.FromMinutes(60).TotalSeconds; // the command may time out with high load during peak hours
            }

            // The outer await uses ConfigureAwait(false) here, as it does in IRoutings.GetList.
            // The reader call gets no logger argument.
            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<OperatorHistoryByDate>().ConfigureAwait(false);
            }).ConfigureAwait(false);
            logger.LogDebug($"ObjectTypes_GetList @FromDate={StartDate}, @ToDate={EndDate}, @Operators={operatorsXml}, @Tenants={tenantsXml}");

            return result ?? new List<OperatorHistoryByDate>();
        }
        #endregion

        #region Routing
        /// <summary>
        /// Returns all routing rows. The cancellation token is passed to both the execution and the
        /// reader, so cancelling can stop either stage.
        /// </summary>
        async Task<IList<Routing>> IRoutings.GetList(CancellationToken ct)
        {
            IUltraDbCommand command = default;
            IList<Routing> result = default;

            if (command == null)
            {
                command = this.LoadStoredProc("Routing_GetList");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<Routing>(ct: ct).ConfigureAwait(false);
            }, ct: ct).ConfigureAwait(false);
            // The null-conditional ?. keeps logging from throwing when nothing was read. Otherwise
            // the full list is written as JSON.
            logger.LogDebug($"Routing_GetList{Environment.NewLine}{result?.ToJson()}");

            return result ?? new List<Routing>();
        }
        #endregion

        #region Tenants
        /// <summary>
        /// Returns every tenant from Tenants_GetList_Ex, or an empty list if nothing was read.
        /// </summary>
        async Task<IList<Tenant>> ITenants.GetList()
        {
            IUltraDbCommand command = default;
            IList<Tenant> result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("Tenants_GetList_Ex");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<Tenant>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug("TenantViews_GetList");

            return result ?? new List<Tenant>();
        }
        #endregion

        #region Dashboard
        /// <summary>
        /// Returns one counter value. With no rows, SingleOrDefault gives 0. With more than one row
        /// it throws InvalidOperationException.
        /// </summary>
        async Task<Int64> IDashboard.GetTimeCardsReadAllCounter()
        {
            IUltraDbCommand command = default;
            Int64 result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("GetTimeCardsReadAllCounter_Ex");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = (await handler.ReadToListAsync<Int64>().ConfigureAwait(false)).SingleOrDefault();
            });
            this.logger.LogDebug($"GetTimeCardsReadAllCounter", category: LogCategory.Dashboard);

            return result;
        }

        /// <summary>
        /// Same single-value pattern as GetTimeCardsReadAllCounter: 0 when no row comes back, an
        /// exception when more than one does.
        /// </summary>
        async Task<Int64> IDashboard.GetTimeAlarmHistoryAllCounter()
        {
            IUltraDbCommand command = default;
            Int64 result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("GetTimeAlarmHistoryAllCounter_Ex");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = (await handler.ReadToListAsync<Int64>().ConfigureAwait(false)).SingleOrDefault();
            });
            this.logger.LogDebug($"GetTimeAlarmHistoryAllCounter", category: LogCategory.Dashboard);

            return result;
        }

        /// <summary>
        /// Returns the first string column from sprocReportsDashBoard_Ex2 for the given start time.
        /// The result can be null because there is no fallback.
        /// </summary>
        async Task<string> IDashboard.PrepareReport(DateTime time)
        {
            IUltraDbCommand command = default;
            string result = default;

            if (command == null)
            {
                command = this
                .LoadStoredProc("sprocReportsDashBoard_Ex2");
            }

            // TimeStart is bound at execution time, in the same way IEvents.Description binds
            // logId.
            await command.WithSqlParam("TimeStart", System.Data.DbType.DateTime, time)
                .ExecuteStoredProcAsync(async (handler) =>
            {
                // FirstOrDefault takes only the first row, so any extra rows are ignored, and no
                // rows gives null.
                result = (await handler.ReadToListAsync<string>().ConfigureAwait(false)).FirstOrDefault();
            });
            this.logger.LogDebug(message: $@"sprocReportsDashBoard_Ex @TimeStart={time}");

            return result;
        }
        #endregion

        #region GetActiveCards

        /// <summary>
        /// Returns the badge rows from GetActiveCards mapped to DBContactBadge, or an empty list if
        /// nothing was read.
        /// </summary>
        async Task<IList<DBContactBadge>> IActiveCards.GetActiveCards()
        {
            IUltraDbCommand command = default;
            IList<DBContactBadge> result = default;


            if (command == null)
            {
                command = this
                .LoadStoredProc("GetActiveCards");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<DBContactBadge>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"GetActiveCards");

            return result ?? new List<DBContactBadge>();
        }
        #endregion

        #region GetLogDatabases

        /// <summary>
        /// Lists the log databases known to the server. An empty list comes back when the procedure
        /// yields nothing.
        /// </summary>
        async Task<IList<LogDatabase>> ILogDatabases.GetList()
        {
            IUltraDbCommand command = default;
            IList<LogDatabase> result = default;


            if (command == null)
            {
                command = this
                .LoadStoredProc("GetLogDatabases_GetList");
            }

            await command.ExecuteStoredProcAsync(async (handler) =>
            {
                result = await handler.ReadToListAsync<LogDatabase>(logger: logger).ConfigureAwait(false);
            });
            this.logger.LogDebug($"GetLogDatabase_GetList");

            return result ?? new List<LogDatabase>();
        }
        #endregion
    }
}
