/*
 * Wraps several stored procedures as async methods on the database context. Each method builds a
 * command with LoadStoredProc and chained WithSqlParam calls, then runs it through a scalar or
 * reader helper. It logs the parameters and result at debug level and returns the result.
 * Reader-based methods fill a local inside the callback given to the execute helper, and return an
 * empty list if the callback never assigned it. Alarms_GetList reads two result sets in order: the
 * alarm rows first, then one row holding MaxID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider;

public partial class MillenniumLogContext : DbContext, IMillenniumLog, ICustomerDatabase, ICommonDb, IGetDbConnection,
    IAlarmHistory, IAlarms,
    ICardholderAccessHistory, IEventCategories, IEventTypes, IEvents, IHistoricalLogs, ILogFiles, IRebuldIndexes,
    IObjectTypes, IRoutings, ITenants, IDashboard, IReports,
    ILogDatabases, IActiveCards
{
    /// <summary>
    /// Sends an alarm update and returns the procedure's scalar result. The nullable arguments are
    /// passed through, so a null argument is sent as a null parameter value.
    /// </summary>
    public async Task<int> Alarms_Update(int? AlarmID, sbyte? AlarmStateID, int? RoutingLevel, byte? AckCount,
        byte? Acknowlegements, string Comments, int? MellaTorClipID, CancellationToken ct)
    {
        // AlarmStateID is declared sbyte but sent as DbType.Byte, so its value is cast to byte
        // first. For example, 3 is sent as 3. The RoutingLevel argument is sent under the
        // parameter name RoutingLevelID.
        var command = this.LoadStoredProc("Alarms_Update")
            .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
            .WithSqlParam("AlarmStateID", DbType.Byte,
                AlarmStateID.HasValue ? (byte)AlarmStateID.Value : null)
            .WithSqlParam("RoutingLevelID", DbType.Int32, RoutingLevel == null ? null : (int?)RoutingLevel)
            .WithSqlParam("AckCount", DbType.Byte, AckCount == null ? null : AckCount)
            .WithSqlParam("Acknowlegements", DbType.Byte, Acknowlegements == null ? null : Acknowlegements)
            .WithSqlParam("Comments", DbType.AnsiString, Comments)
            .WithSqlParam("MellaTorClipID", DbType.Int32, MellaTorClipID);


        // Unboxing straight to int means the procedure must return a non-null int scalar. A
        // DBNull, null or other numeric type makes this cast throw.
        var result = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
        // The Comments text is written verbatim into the debug log along with the other
        // parameters.
        logger.LogDebug(
            $@"Alarms_Update @AlarmID={AlarmID}, @AlarmStateID={AlarmStateID},  @RoutingLevelID={RoutingLevel}, @AckCount={AckCount}, @Acknowlegements={Acknowlegements}, @Comments={Comments}, @MellaTorClipID={MellaTorClipID} {Environment.NewLine}Result = {result}");
        return result;
    }

    /// <summary>
    /// Returns the alarm rows and a MaxID value together in one GetAlarmsResult. FirstID and TopID
    /// are passed unchanged to the procedure.
    /// </summary>
    public async Task<GetAlarmsResult> Alarms_GetList(int MaxRecords, int OperatorID, string Tenants,
        int FirstID, int TopID, CancellationToken ct)
    {
        var command = this.LoadStoredProc("Alarms_GetList")
            .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
            .WithSqlParam("Tenants", DbType.String, Tenants)
            .WithSqlParam("FirstID", DbType.Int32, FirstID)
            .WithSqlParam("TopID", DbType.Int32, TopID);

        var result = new GetAlarmsResult();

        // This uses the multiple-result-set helper with CommandBehavior.Default, because the
        // procedure returns two result sets that must be read in this order.
        await command.ExecuteStoredMultiplyResultSetProcAsync(async h =>
        {
            // Passing int.MaxValue as the row limit reads every row of the first result set.
            result.Alarms = await h.ReadToListAsync<Alarm>(null, int.MaxValue, ct).ConfigureAwait(false);

            // Advances to the second result set. The bool this returns is not checked before the
            // reader is used.
            await h.NextResultAsync(ct).ConfigureAwait(false);
            var reader = h.Reader;
            // If the second set has no row, MaxID keeps whatever value the new GetAlarmsResult
            // started with.
            if (await reader.ReadAsync(ct).ConfigureAwait(false)) result.MaxID = (int)reader["MaxID"];
        }, CommandBehavior.Default, ct).ConfigureAwait(false);

        // result is always assigned before this point, so the log holds the serialized alarms and
        // MaxID.
        logger.LogDebug(
            $@"Alarms_GetList @MaxRecords={MaxRecords}, @OperatorID={OperatorID}, @Tenants={Tenants}, @FirstID={FirstID}, @TopID={TopID}{Environment.NewLine}{result?.ToJson()}");
        return result;
    }


    /// <summary>
    /// Runs a statistics procedure over the startdate to enddate range. roundToMin is passed
    /// through as an Int32 parameter.
    /// </summary>
    public async Task<IList<EventsStatistics>> Events_EventsStatistics_GetList(
        DateTime startdate, DateTime enddate, int roundToMin, CancellationToken ct)
    {
        var command = this.LoadStoredProc("Events_EventsStatistics_GetList")
            .WithSqlParam("startdate", DbType.DateTime, startdate)
            .WithSqlParam("enddate", DbType.DateTime, enddate)
            .WithSqlParam("roundToMin", DbType.Int32, roundToMin);

        IList<EventsStatistics> result = null;

        // CommandBehavior.SingleResult is used because only one result set is read here.
        await command.ExecuteStoredProcAsync(async h =>
        {
            result = await h.ReadToListAsync<EventsStatistics>(null, int.MaxValue, ct).ConfigureAwait(false);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        logger.LogDebug(
            $@"Events_EventsStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
        // Callers get an empty list rather than null when the callback never assigned result.
        return result ?? new List<EventsStatistics>();
    }


    /// <summary>
    /// Works the same way as Events_EventsStatistics_GetList, with the same parameters and
    /// EventsStatistics row type, but calls a different procedure.
    /// </summary>
    public async Task<IList<EventsStatistics>> Events_InvalidUserStatistics_GetList(
        DateTime startdate, DateTime enddate, int roundToMin, CancellationToken ct)
    {
        var command = this.LoadStoredProc("Events_InvalidUserStatistics_GetList")
            .WithSqlParam("startdate", DbType.DateTime, startdate)
            .WithSqlParam("enddate", DbType.DateTime, enddate)
            .WithSqlParam("roundToMin", DbType.Int32, roundToMin);

        IList<EventsStatistics> result = null;

        await command.ExecuteStoredProcAsync(async h =>
        {
            result = await h.ReadToListAsync<EventsStatistics>(null, int.MaxValue, ct).ConfigureAwait(false);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        logger.LogDebug(
            $@"Events_InvalidUserStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
        return result ?? new List<EventsStatistics>();
    }

    public async Task<IList<EventCategory>> EventCategories_GetList(CancellationToken ct)
    {
        var command = this.LoadStoredProc("EventCategories_GetList");

        IList<EventCategory> result = null;

        await command.ExecuteStoredProcAsync(async h =>
        {
            result = await h.ReadToListAsync<EventCategory>(null, int.MaxValue, ct).ConfigureAwait(false);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        logger.LogDebug($@"EventCategories_GetList{Environment.NewLine}{result?.ToJson()}");
        return result ?? new List<EventCategory>();
    }

    /// <summary>
    /// Inserts an event and returns the procedure's scalar result. It takes no CancellationToken,
    /// so the call below cannot be cancelled.
    /// </summary>
    public async Task<int> Event_AddEvent(Event addEvent)
    {
        var command = this.LoadStoredProc("Event_AddEvent");

        #region not nullable params

        // Unlike the other methods, these parameter names include the "@" prefix. DbType.Object
        // leaves the type to be inferred from each value.
        command.WithSqlParam("@EventTypeID", DbType.Object, addEvent.EventTypeID)
            .WithSqlParam("@ObjectTypeID", DbType.Object, addEvent.ObjectTypeID)
            .WithSqlParam("@ObjectID", DbType.Object, addEvent.ObjectID)
            .WithSqlParam("@TimeTag", DbType.Object, addEvent.TimeTag)
            .WithSqlParam("@Name", DbType.Object, addEvent.Name)
            .WithSqlParam("@Description", DbType.Object, addEvent.Description)
            .WithSqlParam("@TenantID", DbType.Object, addEvent.TenantID)
            .WithSqlParam("@CategoryID", DbType.Object, addEvent.CategoryID);

        #endregion

        #region nullable params

        // A value of zero means "not set": the parameter is left off the command entirely. For
        // example, EventGroupID 0 is never sent, while 42 is sent as 42.
        if (addEvent.EventRelationID != 0)
            command.WithSqlParam("@EventRelationID", DbType.Object, addEvent.EventRelationID);

        if (addEvent.EventGroupID != 0)
            command.WithSqlParam("@EventGroupID", DbType.Object, addEvent.EventGroupID);

        if (addEvent.PartitionID != 0)
            command.WithSqlParam("@PartitionID", DbType.Object, addEvent.PartitionID);

        if (addEvent.CardholderID != 0)
            command.WithSqlParam("@CardholderID", DbType.Object, addEvent.CardholderID);

        if (addEvent.EventID != 0)
            command.WithSqlParam("@EventID", DbType.Object, addEvent.EventID);

        #endregion

        // The same cast rule applies here: the procedure must return a non-null int scalar.
        var result = (int)await command.ExecuteScalarAsync().ConfigureAwait(false);

        logger.LogDebug(
            $@"Event_AddEvent Result = {result}");

        return result;
    }
}
