/*
 * Runs the rpt_RoutingTemplates and rpt_TimePeriods stored procedures, each in a blocking and an
 * awaitable form, and turns their rows into lists. Each public method builds its command inside a
 * delegate handed to ExecutionExceptionHelper, reads one result set, writes the parameters and the
 * serialized result to the debug log, and returns an empty list when nothing was read. Failures
 * are rethrown as whatever ExecutionExceptionHelper.ParseException builds from the command and the
 * exception, and the command is disposed in finally. The time-period methods merge several rows
 * that share a period item into one ReportTimePeriod through _SetDays and _SetHolidays.
 */
using System.Data;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalleLin.Common;
using GalleLin.Common.Attributes;
using GalleLin.Common.Attributes.Admin;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Messages.Events;
using GalleLin.Common.Messages.Events.Codes;
using GalleLin.Common.Messages.Events.Core;
using GalleLin.Common.Messages.Events.Core.ValidationErrors;
using GalleLin.DataProvider.Configuration;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.LocalizationDataProvider.Models;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.Common;
using GalleLin.DataProvider.Models.Events;
using GalleLin.DataProvider.Models.MillenniumNet.CCTV;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.DataProvider.Models.MillenniumNet.Reports.Bso7;
using GalleLin.DataProvider.Models.Pager;
using GalleLin.DataProvider.Models.Parking;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using GalleLin.DataProvider.ContainerFixDataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.AutoImport;
using GalleLin.DataProvider.Models.MillenniumNet.CardsView;
using GalleLin.DataProvider.Models.MillenniumNet.CCTV.Dahua;
using GalleLin.DataProvider.Models.MillenniumNet.Dashboard;
using GalleLin.DataProvider.Models.MillenniumNet.Events;
using GalleLin.DataProvider.Models.MillenniumNet.Monitor;
using GalleLin.DataProvider.Models.MillenniumNet.Parking;
using GalleLin.DataProvider.Models.MillenniumNet.Tableau;
using GalleLin.DataProvider.Models.MillenniumNet.Visits;
using GalleLin.DataProvider.Models.Pager;
using GalleLin.DataProvider.Models.Security;
using GalleLin.DataProvider.Models.UltraerpUser;
using GalleLin.DataProvider.Security;
using IDcdDoorEvent = System.Collections.Generic.IDictionary<string, object>;
using GalleLin.DataProvider.Models.MillenniumNet.Mercury;
using GalleLin.Common.Exceptions;
using GalleLin.Common.Guards;
using RoutingTemplate = GalleLin.DataProvider.Models.MillenniumNet.Reports.RoutingTemplate;
namespace GalleLin.DataProvider;
/// <summary>
/// Represents a data base context.
/// </summary>
public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Returns the routing template rows for the given From and To strings and operator; any
    /// parameter left null is sent as null.
    /// </summary>
    public IList<RoutingTemplate> rpt_RoutingTemplates(string From = null, string To = null, int? OperatorID = null)
    {
        IList<RoutingTemplate> result = null;
        // Declared outside the try so the catch can hand it to ParseException and the finally can
        // dispose it; it is still null if the failure happens before LoadStoredProc returns.
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= keeps the command from the first run if the delegate is invoked more
                // than once, so only one command is built and disposed.
                command ??= LoadStoredProc("rpt_RoutingTemplates")
                        .WithSqlParam("From", DbType.AnsiString, From, p =>
                        {
                            // Both string parameters are sent as AnsiString with a fixed size of
                            // 100.
                            p.Size = 100;
                        })
                        .WithSqlParam("To", DbType.AnsiString, To, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // SingleResult asks the reader for the first result set only, and ReadToList maps
                // its rows to RoutingTemplate.
                command.ExecuteStoredProc((handler) =>
                {
                    result = handler
                .ReadToList<RoutingTemplate>();
                }, CommandBehavior.SingleResult);
                logger.LogDebug($"rpt_RoutingTemplates @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                // If the handler never assigned result, callers get an empty list instead of null.
                return result ?? new List<RoutingTemplate>();
            });
        }
        catch (Exception e)
        {
            // The command may be null here, so ParseException receives whatever state was reached.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
    /// <summary>
    /// Asynchronous twin of rpt_RoutingTemplates; ct goes to both ExecuteCodeAsync and
    /// ExecuteStoredProcAsync.
    /// </summary>
    public async Task<IList<RoutingTemplate>> rpt_RoutingTemplatesAsync(string From = null, string To = null, int? OperatorID = null, CancellationToken ct = default)
    {
        IList<RoutingTemplate> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc("rpt_RoutingTemplates")
                        .WithSqlParam("From", DbType.AnsiString, From, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("To", DbType.AnsiString, To, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler
                .ReadToList<RoutingTemplate>();
                }, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);
                logger.LogDebug($"rpt_RoutingTemplates @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<RoutingTemplate>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // The command is released with an awaited DisposeAsync rather than Dispose.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    /// <summary>
    /// Returns one ReportTimePeriod per period item, built by folding every row that shares an item
    /// ID into a single object.
    /// </summary>
    public IList<ReportTimePeriod> rpt_TimePeriods(string From = null, string To = null, int? OperatorID = null, int? TenantID = null)
    {
        IList<ReportTimePeriod> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // TenantID below zero is sent as null, as is a null TenantID, since the lifted
                // comparison null < 0 is false; for example -1 becomes null and 5 stays 5.
                command ??= LoadStoredProc("rpt_TimePeriods")
                        .WithSqlParam("From", DbType.AnsiString, From, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("To", DbType.AnsiString, To, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID < 0 ? null : TenantID);
                command.ExecuteStoredProc((handler) =>
                {
                    // Keyed by period item ID so later rows for the same item update the object
                    // created by the first row.
                    Dictionary<int, ReportTimePeriod> list = new Dictionary<int, ReportTimePeriod>();
                    while (handler.Reader.Read())
                    {
                        // TimePeriodItemID is the key when present; a DBNull there falls back to
                        // the ID column.
                        var timePeriodItemID = Convert.IsDBNull(handler.Reader["TimePeriodItemID"]) ? (int)handler.Reader["ID"] : (int)handler.Reader["TimePeriodItemID"];
                        // A DBNull AllHolidays or AllDay counts as false.
                        var allHolidays = !Convert.IsDBNull(handler.Reader["AllHolidays"]) && (bool)handler.Reader["AllHolidays"];
                        var allDays = !Convert.IsDBNull(handler.Reader["AllDay"]) && (bool)handler.Reader["AllDay"];
                        // Only the first row for a key sets Name, the times and the AllDay and
                        // AllHolidays overrides; AllDay and AllHolidays on later rows are not read
                        // into the object.
                        if (!list.ContainsKey(timePeriodItemID))
                        {
                            list[timePeriodItemID] = new ReportTimePeriod();
                            list[timePeriodItemID].Name = (string)handler.Reader["Name"];
                            list[timePeriodItemID].FromTime = _DateTimeOrNull(handler.Reader["TimeFrom"]);
                            list[timePeriodItemID].ToTime = _DateTimeOrNull(handler.Reader["TimeTo"]);
                            _SetDays(list[timePeriodItemID], handler.Reader["DaysName"]);
                            _SetHolidays(list[timePeriodItemID], handler.Reader["HolidayList1"], handler.Reader["HolidayList2"], handler.Reader["HolidayList3"]);
                            // AllDay replaces TimeFrom and TimeTo with today at 00:00:00 through
                            // 23:59:59; the ticks come from the local DateTime.Today but the value
                            // is marked as UTC.
                            if (allDays)
                            {
                                var t = new DateTime(DateTime.Today.Ticks, DateTimeKind.Utc);
                                list[timePeriodItemID].FromTime = t;
                                list[timePeriodItemID].ToTime = t.AddDays(1).AddSeconds(-1);
                            }
                            // AllHolidays turns on all three holiday flags whatever the holiday
                            // columns held.
                            if (allHolidays)
                            {
                                list[timePeriodItemID].HolidayList2 = list[timePeriodItemID].HolidayList3 = list[timePeriodItemID].HolidayList1 = true;
                            }
                        }
                        else
                        {
                            // Later rows for the same item only add their day name and set any
                            // holiday flags they carry.
                            _SetDays(list[timePeriodItemID], handler.Reader["DaysName"]);
                            _SetHolidays(list[timePeriodItemID], handler.Reader["HolidayList1"], handler.Reader["HolidayList2"], handler.Reader["HolidayList3"]);
                        }
                    }
                    // The list holds the merged objects, one per distinct key.
                    result = list.Values.ToList();
                }, CommandBehavior.SingleResult);
                logger.LogDebug($"rpt_TimePeriods @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<ReportTimePeriod>();
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
    /// <summary>
    /// Appends a row's day name to the period's comma-separated Days string; DBNull, non-string and
    /// empty values are ignored.
    /// </summary>
    private void _SetDays(ReportTimePeriod timePeriodItems, object daysObject)
    {
        if (Convert.IsDBNull(daysObject))
            return;
        var days = daysObject as string;
        if (string.IsNullOrEmpty(days))
            return;
        // The first name becomes the whole string, with no separator.
        if (timePeriodItems.Days == null)
        {
            timePeriodItems.Days = days;
            return;
        }
        // A name already present is not added again; for example Days "Monday" plus "Tuesday"
        // gives "Monday, Tuesday", and a further "Monday" leaves it unchanged. Contains is a
        // substring test, so any name that appears inside the current string is also skipped.
        if (timePeriodItems.Days.Contains(days))
        {
            return;
        }
        timePeriodItems.Days = timePeriodItems.Days + ", " + days;
    }
    /// <summary>
    /// Sets a holiday flag to true for each column that is not DBNull; flags are never cleared, so
    /// across rows they build up as a logical OR.
    /// </summary>
    private void _SetHolidays(ReportTimePeriod timePeriodItems, object holidayList1, object holidayList2, object holidayList3)
    {
        // Any non-DBNull value counts, including a stored false, because only DBNull is tested.
        if (!Convert.IsDBNull(holidayList1))
            timePeriodItems.HolidayList1 = true;
        if (!Convert.IsDBNull(holidayList2))
            timePeriodItems.HolidayList2 = true;
        if (!Convert.IsDBNull(holidayList3))
            timePeriodItems.HolidayList3 = true;
    }
    /// <summary>
    /// Asynchronous twin of rpt_TimePeriods with the same TenantID handling and row folding; ct
    /// goes to both the helper and the stored procedure call.
    /// </summary>
    public async Task<IList<ReportTimePeriod>> rpt_TimePeriodsAsync(string From = null, string To = null, int? OperatorID = null, int? TenantID = null, CancellationToken ct = default)
    {
        IList<ReportTimePeriod> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc("rpt_TimePeriods")
                        .WithSqlParam("From", DbType.AnsiString, From, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("To", DbType.AnsiString, To, p =>
                        {
                            p.Size = 100;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID < 0 ? null : TenantID);
                await command.ExecuteStoredProcAsync((handler) =>
                {
                    // Rows are merged exactly as in rpt_TimePeriods: the first row for an item
                    // creates it, and later rows only add days and holiday flags.
                    Dictionary<int, ReportTimePeriod> list = new Dictionary<int, ReportTimePeriod>();
                    while (handler.Reader.Read())
                    {
                        var timePeriodItemID = Convert.IsDBNull(handler.Reader["TimePeriodItemID"]) ? (int)handler.Reader["ID"] : (int)handler.Reader["TimePeriodItemID"];
                        var allHolidays = !Convert.IsDBNull(handler.Reader["AllHolidays"]) && (bool)handler.Reader["AllHolidays"];
                        var allDays = !Convert.IsDBNull(handler.Reader["AllDay"]) && (bool)handler.Reader["AllDay"];
                        if (!list.ContainsKey(timePeriodItemID))
                        {
                            list[timePeriodItemID] = new ReportTimePeriod();
                            list[timePeriodItemID].Name = (string)handler.Reader["Name"];
                            list[timePeriodItemID].FromTime = _DateTimeOrNull(handler.Reader["TimeFrom"]);
                            list[timePeriodItemID].ToTime = _DateTimeOrNull(handler.Reader["TimeTo"]);
                            _SetDays(list[timePeriodItemID], handler.Reader["DaysName"]);
                            _SetHolidays(list[timePeriodItemID], handler.Reader["HolidayList1"], handler.Reader["HolidayList2"], handler.Reader["HolidayList3"]);
                            if (allDays)
                            {
                                // As in the blocking form, the local calendar day is relabelled as
                                // UTC and spans 00:00:00 to 23:59:59.
                                var t = new DateTime(DateTime.Today.Ticks, DateTimeKind.Utc);
                                list[timePeriodItemID].FromTime = t;
                                list[timePeriodItemID].ToTime = t.AddDays(1).AddSeconds(-1);
                            }
                            if (allHolidays)
                            {
                                list[timePeriodItemID].HolidayList2 = list[timePeriodItemID].HolidayList3 = list[timePeriodItemID].HolidayList1 = true;
                            }
                        }
                        else
                        {
                            _SetDays(list[timePeriodItemID], handler.Reader["DaysName"]);
                            _SetHolidays(list[timePeriodItemID], handler.Reader["HolidayList1"], handler.Reader["HolidayList2"], handler.Reader["HolidayList3"]);
                        }
                    }
                    result = list.Values.ToList();
                }, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);
                logger.LogDebug($"rpt_TimePeriods @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                // An unassigned result becomes an empty list here too.
                return result ?? new List<ReportTimePeriod>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // The command is null when building it failed, so only a created command is disposed.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
