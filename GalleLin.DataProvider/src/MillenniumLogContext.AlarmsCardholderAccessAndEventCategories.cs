/*
 * Wraps named stored procedures on the log database as pairs of synchronous and asynchronous
 * methods, covering alarms, cardholder access history, event statistics, database size, event
 * categories and events. Every method follows one shape. A command variable is declared before the
 * try, then built inside a delegate passed to ExecuteCode or ExecuteCodeAsync, executed, and its
 * rows, scalar or output parameters are mapped into models. On failure, the command and logger go
 * to ExecutionExceptionHelper.ParseException, whose returned exception is thrown. The finally
 * block disposes the command on every path, and list readers fall back to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog
    {
        /// <summary>
        /// Returns one page of alarms together with the total count the procedure reports.
        /// MaxRecords, OperatorID, Tenants, FirstID and TopID are passed through unchanged, so
        /// their meaning and any range checks belong to Alarms_GetList; Tenants goes as a plain
        /// DbType.String without parsing here.
        /// </summary>
        public async Task<GetAlarmsResult> Alarms_GetListAsync(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID, CancellationToken ct = default)
        {
            // Declared outside the try so the catch and the finally can both reach whatever
            // command got built; it is still null if the failure happened before LoadStoredProc
            // returned.
            IUltraDbCommand? command = null;
            // Both TotalCount and Alarms are assigned inside the handler below, so the returned
            // object carries the rows and the count from one execution.
            var result = new GetAlarmsResult();
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // Parameter names must match those of the procedure; WithSqlParam chains, so
                    // all five are attached to the same command before it runs.
                    command = this.LoadStoredProc("Alarms_GetList")
                    .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("Tenants", DbType.String, Tenants)
                    .WithSqlParam("FirstID", DbType.Int32, FirstID)
                    .WithSqlParam("TopID", DbType.Int32, TopID);
                    await command.ExecuteStoredProcAsync((h) =>
                         {
                             // The output parameter is unboxed with a direct cast, so the
                             // procedure must set TotalCount to a non-null int; a DBNull or a
                             // bigint value would throw InvalidCastException, which the catch
                             // below hands to ParseException.
                             result.TotalCount = (int)h.OutputParameters["TotalCount"];
                             result.Alarms = h.ReadToList<Alarm>();
                         }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);


                    return result;
                })
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException receives the command, possibly null, plus the logger, and returns
                // the exception that is thrown here instead of the original one.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed here rather than in a using inside the delegate, so it
                // outlives the delegate and is still available to ParseException in the catch.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the scalar that Alarms_GetMgiClip yields for AlarmID as an int, with 0 standing
        /// for both a missing value and a stored 0.
        /// </summary>
        public int Alarms_GetMgiClip(int AlarmID)
        {
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                // ??= keeps the first command if the delegate runs more than once, so parameters
                // are attached only once and a single command is left for finally to dispose.
                command ??= this.LoadStoredProc("Alarms_GetMgiClip").WithSqlParam("AlarmID", DbType.Int32, AlarmID);
                    var r = command.ExecuteScalar();
                    logger.LogDebug($"Alarms_GetMgiClip {r}");
                    // Null and DBNull both map to 0 before the unboxing cast; that cast needs a
                    // boxed int, so a scalar 7 typed int gives 7, while 7 typed bigint would
                    // throw.
                    return r == null || r == DBNull.Value ? 0 : (int)r;
               
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of Alarms_GetMgiClip with the same zero fallback; ct reaches
        /// both ExecuteCodeAsync and ExecuteScalarAsync.
        /// </summary>
        public async Task<int> Alarms_GetMgiClipAsync(int AlarmID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("Alarms_GetMgiClip").WithSqlParam("AlarmID", DbType.Int32, AlarmID);
                    var r = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Alarms_GetMgiClip {r}");
                    return r == null || r == DBNull.Value ? 0 : (int)r;
                    }, ct).ConfigureAwait(false);
                	
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads the single result set of the CardholderAccessHistory procedure for one cardholder
        /// into models.
        /// </summary>
        public IList<CardholderAccessHistory> CardholderAccessHistory(int CardholderID)
        {
            // Declared outside the delegate because the handler assigns it from inside a callback;
            // it stays null only if the handler never runs, which the fallback below covers.
            IList<CardholderAccessHistory>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                command ??= this.LoadStoredProc("CardholderAccessHistory").WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    // CommandBehavior.SingleResult tells the reader that only the first result set
                    // is needed, so any further sets the procedure emits are not read.
                    command.ExecuteStoredProc((h) =>
                         {
                            result = h.ReadToList<CardholderAccessHistory>();
                         }, CommandBehavior.SingleResult);

                    // The whole list is serialized with ToJson for the debug log, so long
                    // histories make long log entries at debug level.
                    logger.LogDebug($"CardholderAccessHistory @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers get an empty list rather than null and can enumerate without a null
                    // check.
                    return (result ?? new List<CardholderAccessHistory>());
               
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }


        /// <summary>
        /// Asynchronous counterpart of CardholderAccessHistory; same single result set, same
        /// empty-list fallback, with ct passed to both the wrapper and the execution.
        /// </summary>
        public async Task<IList<CardholderAccessHistory>> CardholderAccessHistoryAsync(int CardholderID, CancellationToken ct = default)
        {
            IList<CardholderAccessHistory>? result = null;

            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                command ??= this.LoadStoredProc("CardholderAccessHistory").WithSqlParam("CardholderID", DbType.Int32, CardholderID);
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<CardholderAccessHistory>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"CardholderAccessHistory @CardholderID={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                    return (result ?? new List<CardholderAccessHistory>());
                }, ct).ConfigureAwait(false);
                	
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns EventsStatistics rows for the range startdate to enddate. roundToMin defaults to
        /// 15 and is passed through unchanged, so zero or negative values reach the procedure
        /// without any check here.
        /// </summary>
        public IList<EventsStatistics> Events_EventsStatistics_GetList(DateTime startdate, DateTime enddate, int roundToMin = 15)
        {
            IList<EventsStatistics>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                // The two dates are not compared here, so an inverted range is sent to the
                // procedure as given.
                command ??= this.LoadStoredProc("Events_EventsStatistics_GetList")
                    .WithSqlParam("startdate", DbType.DateTime, startdate)
                    .WithSqlParam("enddate", DbType.DateTime, enddate)
                    .WithSqlParam("roundToMin", DbType.Int32, roundToMin);
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<EventsStatistics>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"Events_EventsStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
                    return (result ?? new List<EventsStatistics>());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of Events_EventsStatistics_GetList with the same parameters,
        /// default of 15 and empty-list fallback.
        /// </summary>
        public async Task<IList<EventsStatistics>> Events_EventsStatistics_GetListAsync(DateTime startdate, DateTime enddate, int roundToMin = 15, 
            CancellationToken ct = default)
        {
            IList<EventsStatistics>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("Events_EventsStatistics_GetList")
                        .WithSqlParam("startdate", DbType.DateTime, startdate)
                        .WithSqlParam("enddate", DbType.DateTime, enddate)
                        .WithSqlParam("roundToMin", DbType.Int32, roundToMin);
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<EventsStatistics>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"Events_EventsStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
                    return (result ?? new List<EventsStatistics>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same parameters, default and result model as Events_EventsStatistics_GetList but calls
        /// Events_InvalidUserStatistics_GetList; both map into EventsStatistics, so a column change
        /// in either procedure touches the same model.
        /// </summary>
        public IList<EventsStatistics> Events_InvalidUserStatistics_GetList(DateTime startdate, DateTime enddate, int roundToMin = 15)
        {
            IList<EventsStatistics>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                command ??= this.LoadStoredProc("Events_InvalidUserStatistics_GetList")
                    .WithSqlParam("startdate", DbType.DateTime, startdate)
                    .WithSqlParam("enddate", DbType.DateTime, enddate)
                    .WithSqlParam("roundToMin", DbType.Int32, roundToMin);
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<EventsStatistics>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"Events_InvalidUserStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
                    return (result ?? new List<EventsStatistics>());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of Events_InvalidUserStatistics_GetList, passing ct to both the
        /// wrapper and ExecuteStoredProcAsync.
        /// </summary>
        public async Task<IList<EventsStatistics>> Events_InvalidUserStatistics_GetListAsync(DateTime startdate, DateTime enddate, int roundToMin = 15, 
            CancellationToken ct = default)
        {

            IList<EventsStatistics>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("Events_InvalidUserStatistics_GetList")
                        .WithSqlParam("startdate", DbType.DateTime, startdate)
                        .WithSqlParam("enddate", DbType.DateTime, enddate)
                        .WithSqlParam("roundToMin", DbType.Int32, roundToMin);
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<EventsStatistics>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"Events_InvalidUserStatistics_GetList @startdate={startdate}, @enddate={enddate}, @roundToMin={roundToMin}{Environment.NewLine}{result?.ToJson()}");
                    return (result ?? new List<EventsStatistics>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the database size as text, choosing the procedure by provider: databasesize_get
        /// on PostgreSQL, otherwise the SQL Server system procedure sp_spaceused.
        /// </summary>
        public string DatabaseSize_Get()
        {
            string? sp_name;
            string result = string.Empty;
            // The provider is checked before the try, so sp_name is fixed for every run of the
            // delegate.
            if (this.IsPostgreSql())
            {
                sp_name = "databasesize_get";
            }
            else
            {
                sp_name = "sp_spaceused";
            }

            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                command ??= this.LoadStoredProc(sp_name);
                    // SingleRow lets the provider stop after one row; only the first row of the
                    // first result set is read, which for sp_spaceused is the row holding
                    // database_size.
                    using var reader = command.ExecuteReader(CommandBehavior.SingleRow);
                    if (reader.Read())
                    {
                        // The PostgreSQL result is read by ordinal 0 and the other by column name;
                        // the as string conversion turns DBNull or any non-string value into an
                        // empty string rather than throwing.
                        result = (this.IsPostgreSql() ? reader[0] : reader["database_size"]) as string ?? string.Empty;
                    }
                    logger.LogDebug("DatabaseSize_Get " + Environment.NewLine + result);
                    // Also returns an empty string when no row came back, because result starts as
                    // string.Empty.
                    return result;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of DatabaseSize_Get with the same provider choice and the same
        /// empty-string fallbacks.
        /// </summary>
        public async Task<string> DatabaseSize_GetAsync(CancellationToken ct = default)
        {
            string? sp_name;
            string result = string.Empty;
            if (this.IsPostgreSql())
            {
                sp_name = "databasesize_get";
            }
            else
            {
                sp_name = "sp_spaceused";
            }

            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc(sp_name);

                    // The using block closes the reader before the command that produced it is
                    // disposed in finally.
                    using (IUltraDbDataReader reader = await command.ExecuteReaderAsync(CommandBehavior.SingleRow, ct).ConfigureAwait(false))
                    {
                        if (await reader.ReadAsync(ct).ConfigureAwait(false))
                        {
                            result = (this.IsPostgreSql() ? reader[0] : reader["database_size"]) as string ?? string.Empty;
                        }
                    }

                    logger.LogDebug("DatabaseSize_Get " + Environment.NewLine + result);
                    return result;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Hands the category to LoadEventCategory with null as the second argument; the helper
        /// returns through out the command it used, which is how the catch and finally here get
        /// hold of it.
        /// </summary>
        public void EventCategories_Add(EventCategory eventCategory)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // The out argument replaces any earlier value of command each time the
                    // delegate runs.
                    this.LoadEventCategory(eventCategory, null, out command);
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// The delegate awaits nothing: LoadEventCategory runs synchronously on the calling thread
        /// and Task.CompletedTask is returned, so ct reaches ExecuteCodeAsync but not the helper.
        /// </summary>
        public async Task EventCategories_AddAsync(EventCategory eventCategory, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(() =>
                {
                    this.LoadEventCategory(eventCategory, null, out command);
                    return Task.CompletedTask;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads every row that EventCategories_GetList returns into EventCategory models, logging
        /// them as JSON at debug level.
        /// </summary>
        public IList<EventCategory> EventCategories_GetList()
        {
            IList<EventCategory>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                command ??= this.LoadStoredProc("EventCategories_GetList");
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<EventCategory>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug("EventCategories_GetList" + Environment.NewLine + result?.ToJson());
                    return (result ?? new List<EventCategory>());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of EventCategories_GetList with the same empty-list fallback.
        /// </summary>
        public async Task<IList<EventCategory>> EventCategories_GetListAsync(CancellationToken ct = default)
        {
            IList<EventCategory>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("EventCategories_GetList");
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<EventCategory>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug("EventCategories_GetList" + Environment.NewLine + result?.ToJson());
                    return (result ?? new List<EventCategory>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs EventCategories_Delete with no arguments, so which categories are removed is
        /// decided entirely by the procedure; the row count from ExecuteNonQuery is discarded.
        /// </summary>
        public void EventCategories_Delete()
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                command ??= this.LoadStoredProc("EventCategories_Delete");
                    command.ExecuteNonQuery();

                    logger.LogDebug($"EventCategories_Delete");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of EventCategories_Delete, passing ct to ExecuteNonQueryAsync.
        /// </summary>
        public async Task EventCategories_DeleteAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("EventCategories_Delete");
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"EventCategories_Delete");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Inserts an event through the command built by LoadEvent and returns the scalar it yields
        /// as an int.
        /// </summary>
        public int Events_Add(Event addEvent)
        {
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                // LoadEvent returns a ready command, so all parameter binding from addEvent
                // happens inside that helper.
                command ??= this.LoadEvent(addEvent);

                    // The debug line is written before the command runs, so it appears in the log
                    // even when execution then fails.
                    logger.LogDebug($"Events_Add @EventID={addEvent.EventID}, @EventCategoryID={addEvent.EventCategoryID}, @EventCategoryID={addEvent.EventCategoryID}, @ObjectName1={addEvent.ObjectName1}, @ObjectID2={addEvent.ObjectID2}, @ObjectName2={addEvent.ObjectName2}, @ObjectID3={addEvent.ObjectID3}, @ObjectName3={addEvent.ObjectName3}, @ObjectID4={addEvent.ObjectID4}, @ObjectName4={addEvent.ObjectName4}, @EventActionID={addEvent.EventActionID}, @EventTypeID={addEvent.EventTypeID}, @⁠EventClusterID={addEvent.EventClusterID}, @⁠AlarmID={addEvent.AlarmID}, @JSonData={addEvent.JSonData}, @CardholderID={addEvent.CardholderID}, @PartitionDate={addEvent.PartitionDate}, @Date={addEvent.Date}, @TransactionID={addEvent.TransactionID}, @IsOutbound={addEvent.IsOutbound}, @SendAndForget={addEvent.SendAndForget}");
                    // Convert.ToInt32 accepts any numeric scalar, so a bigint 42 becomes 42 and a
                    // null scalar becomes 0. A DBNull scalar throws InvalidCastException and a
                    // value beyond the Int32 range throws OverflowException; both go through
                    // ParseException.
                    return Convert.ToInt32(command.ExecuteScalar());
               
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of Events_Add with the same logging order and scalar
        /// conversion.
        /// </summary>
        public async Task<int> Events_AddAsync(Event addEvent, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadEvent(addEvent);

                    logger.LogDebug($"Events_Add @EventID={addEvent.EventID}, @EventCategoryID={addEvent.EventCategoryID}, @EventCategoryID={addEvent.EventCategoryID}, @ObjectName1={addEvent.ObjectName1}, @ObjectID2={addEvent.ObjectID2}, @ObjectName2={addEvent.ObjectName2}, @ObjectID3={addEvent.ObjectID3}, @ObjectName3={addEvent.ObjectName3}, @ObjectID4={addEvent.ObjectID4}, @ObjectName4={addEvent.ObjectName4}, @EventActionID={addEvent.EventActionID}, @EventTypeID={addEvent.EventTypeID}, @⁠EventClusterID={addEvent.EventClusterID}, @⁠AlarmID={addEvent.AlarmID}, @JSonData={addEvent.JSonData}, @CardholderID={addEvent.CardholderID}, @PartitionDate={addEvent.PartitionDate}, @Date={addEvent.Date}, @TransactionID={addEvent.TransactionID}, @IsOutbound={addEvent.IsOutbound}, @SendAndForget={addEvent.SendAndForget}");
                    return Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Fetches MessageId and EnterTime for the given category, event id and object from the
        /// output parameters of Events_GetID and returns them as a LastEventID.
        /// </summary>
        public LastEventID Events_GetID(EventStateIDs EventCategoryID, short EventID, int ObjectID)
        {
            LastEventID? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // Skips the procedure when an earlier run of the delegate already set result,
                    // so a repeat run returns the values read the first time.
                    if (result == null)
                    {
                    // The enum is cast to int for the Int32 parameter. MessageId and EnterTime
                    // start as null and are switched to InputOutput through the configure
                    // callback, so the procedure can write values back into them.
                    command ??= this.LoadStoredProc("Events_GetID")
                        .WithSqlParam("EventCategoryID", DbType.Int32, (int)EventCategoryID)
                        .WithSqlParam("EventID", DbType.Int16, EventID)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                       .WithSqlParam("MessageId", DbType.Int64, null, p => p.Direction = ParameterDirection.InputOutput, true)
                        .WithSqlParam("EnterTime", DbType.DateTime, null, p => p.Direction = ParameterDirection.InputOutput, true);

                        command.ExecuteStoredProc((h) =>
                        {
                            // MessageId is unboxed to long, so the procedure must set it to a
                            // non-null bigint. EnterTime is cast to DateTime?, which accepts a
                            // DateTime value but throws on DBNull.
                            result = new LastEventID { MessageId = (long)h.OutputParameters["MessageId"], EnterTime = (DateTime?)h.OutputParameters["EnterTime"] };
                        }, CommandBehavior.SingleResult);
                    }

                    logger.LogDebug($"Events_GetID @EventCategoryID={EventCategoryID}, @EventID={EventID}, @ObjectID={ObjectID}, MessageId={result?.MessageId}, EnterTime={result?.EnterTime}");

                    // Falls back to a default LastEventID when the handler never assigned result.
                    return result ?? new LastEventID();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }

        }


    }
}
