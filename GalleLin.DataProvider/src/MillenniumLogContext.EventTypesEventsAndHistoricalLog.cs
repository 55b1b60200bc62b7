/*
 * Runs the log database's stored procedures for events, event types, the historical log and the
 * list of log databases. Each method builds an IUltraDbCommand with LoadStoredProc and a chain of
 * WithSqlParam calls, runs it inside ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync
 * bound to this context, writes a debug line and returns mapped rows or a scalar. The command
 * variable lives outside the delegate so the catch block can hand it to ParseException, which
 * returns the exception to throw, and the finally block can dispose it. Most operations come as a
 * sync and async pair that call the same procedure with the same parameters. The async forms pass
 * the cancellation token to both the helper and the execute call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using GalleLin.Common;
using GalleLin.Common.Constants;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Configurations.OnModelCreatingConfigurations;
using GalleLin.DataProvider.Configurations.OnModelCreatingConfigurations.MillenniumLog;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using ObjectType = GalleLin.Common.ObjectType;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog
    {
        /// <summary>
        /// Calls Events_GetID for one category, event and object. It reads the single result set
        /// into a list and returns its first row. When the procedure returns no rows it returns
        /// null, unlike the list readers below, which hand back an empty list.
        /// </summary>
        public async Task<LastEventID> Events_GetIDAsync(EventStateIDs EventCategoryID, short EventID, int ObjectID, CancellationToken ct = default)
        {
            LastEventID result = null;
            IList<LastEventID> list = null;
            // Stays null until the delegate builds the command. If a failure happens before that,
            // ParseException receives null and the finally block skips disposal.
            IUltraDbCommand command = null;
            try
            {
                // The delegate's return value flows out through ExecuteCodeAsync unchanged. The
                // token goes to the helper here and again to the execute call inside.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // This method binds the parameters with no explicit DbType, unlike
                    // Events_GetList. EventCategoryID is passed as the EventStateIDs enum value
                    // itself.
                    command = this.LoadStoredProc("Events_GetID")
                            .WithSqlParam("EventCategoryID", EventCategoryID)
                            .WithSqlParam("EventID", EventID)
                            .WithSqlParam("ObjectID", ObjectID);

                    // SingleResult tells the reader that only the first result set is read. The
                    // callback runs while the reader is open and fills the captured list.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        list = handler.ReadToList<LastEventID>();
                    }, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                    // The ?. covers a null list, and FirstOrDefault covers an empty one. Both
                    // cases leave result null. For example, zero rows gives null, and three rows
                    // gives the first of the three.
                    result = list?.FirstOrDefault();

                    // The row is written into the debug line through its string form, after the
                    // parameters.
                    logger.LogDebug($"Events_GetID @EventCategoryID={EventCategoryID}, @EventID={EventID}, @ObjectID={ObjectID}{Environment.NewLine}Result:{result}");

                    return result;

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The caller gets the exception that ParseException builds from the command, the
                // original exception and the logger, not ex itself.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed only when the delegate got far enough to create it.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Reads a page of events through Events_GetList, with every parameter given an explicit
        /// DbType. It returns a GetEventsResult whose Events come from the first result set and
        /// whose MaxID comes from the first row of the second set.
        /// </summary>
        public GetEventsResult Events_GetList(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID)
        {
            // The result is created before the delegate runs so the reader callback can fill its
            // fields. If the helper runs the delegate more than once, the same object's fields are
            // overwritten.
            GetEventsResult result = new GetEventsResult();
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // With this guard, any repeat run of the delegate reuses the command built the
                    // first time, so its parameters are bound only once.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Events_GetList")
                            .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                            .WithSqlParam("Tenants", DbType.String, Tenants)
                            .WithSqlParam("FirstID", DbType.Int32, FirstID)
                            .WithSqlParam("TopID", DbType.Int32, TopID);
                    }

                    // Sets an explicit timeout of 3600 on this command, replacing whatever value
                    // the command was created with.
                    command.CommandTimeout = 3600;
                    // The callback must read the two result sets in this order, because the reader
                    // only moves forward: the event rows first, then the MaxID row.
                    command.ExecuteStoredMultiplyResultSetProc(h =>
                    {
                        result.Events = h.ReadToList<Event>();
                        // Advances to the second result set. Its boolean return is not checked.
                        h.NextResult();

                        IDataReader r = h.Reader;
                        {
                            // Only one row of the second set is read. If it has no rows, MaxID
                            // keeps whatever value GetEventsResult gave it.
                            if (r.Read())
                            {
                                // The cast unboxes, so the MaxID column must hold a 32-bit
                                // integer. A value of another numeric type, such as a 64-bit one,
                                // would throw InvalidCastException.
                                result.MaxID = (int)r["MaxID"];
                            }
                        }
                    });

                    // Callers always get a list they can iterate, even when ReadToList produced
                    // null.
                    if (result.Events == null)
                    {
                        result.Events = new List<Event>();
                    }

                    // The whole result goes into the debug line through its string form, together
                    // with every parameter.
                    logger.LogDebug($"Events_GetList @MaxRecords={MaxRecords}, @OperatorID={OperatorID}, @Tenants={Tenants}, @FirstID={FirstID}, @TopID={TopID}{Environment.NewLine}Result:{result}");

                    return result;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes the command synchronously, and only if it was created.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async form of Events_GetList with the same parameters, timeout and result-set order. It
        /// has no null guard, so every run of the delegate builds a new command.
        /// </summary>
        public async Task<GetEventsResult> Events_GetListAsync(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID, CancellationToken ct = default)
        {
            GetEventsResult result = new GetEventsResult();
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = this.LoadStoredProc("Events_GetList")
                            .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                            .WithSqlParam("Tenants", DbType.String, Tenants)
                            .WithSqlParam("FirstID", DbType.Int32, FirstID)
                            .WithSqlParam("TopID", DbType.Int32, TopID);

                    // Uses the same 3600 timeout as the synchronous form, set before execution.
                    command.CommandTimeout = 3600;
                    // The reader callback itself is synchronous. Only opening and running the
                    // command is awaited, with the token passed through.
                    await command.ExecuteStoredMultiplyResultSetProcAsync(h =>
                    {
                        result.Events = h.ReadToList<Event>();
                        h.NextResult();

                        // Reads the second result set. As in the sync form, a missing row leaves
                        // MaxID unchanged, and a non-integer value throws when unboxed.
                        var r = h.Reader;
                        {
                            if (r.Read())
                            {
                                result.MaxID = (int)r["MaxID"];
                            }
                        }
                    }, ct: ct).ConfigureAwait(false);

                    // Replaces a null Events list with an empty one before logging and returning.
                    if (result.Events == null)
                    {
                        result.Events = new List<Event>();
                    }

                    logger.LogDebug($"Events_GetList @MaxRecords={MaxRecords}, @OperatorID={OperatorID}, @Tenants={Tenants}, @FirstID={FirstID}, @TopID={TopID}{Environment.NewLine}Result:{result}");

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
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Returns the scalar from Events_GetLastID as an int. A result of 1523 returns 1523. No
        /// row (null) or a SQL NULL (DBNull) returns 0, so 0 stands for both a zero ID and no ID.
        /// </summary>
        public int Events_GetLastID()
        {
            // The starting 0 is always overwritten by the scalar before it is read.
            object tempScalarResult = 0;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Events_GetLastID");
                    }

                    // ExecuteScalar takes the first column of the first row and ignores everything
                    // else.
                    tempScalarResult = command.ExecuteScalar();

                    logger.LogDebug($"Events_GetLastID{Environment.NewLine}Result:{tempScalarResult}");

                    // Both checks are needed: null means no row came back, and DBNull.Value means
                    // a row came back holding SQL NULL.
                    if (tempScalarResult != null && tempScalarResult != DBNull.Value)
                    {
                        // Unboxing needs an exact Int32. A different numeric type from the
                        // procedure would throw here, and the exception would go through
                        // ParseException.
                        return (int)tempScalarResult;
                    }

                    return 0;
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
        /// Async form of Events_GetLastID, with the same rules for null, DBNull and the int cast.
        /// </summary>
        public async Task<int> Events_GetLastIDAsync(CancellationToken ct = default)
        {
            object tempScalarResult = 0;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Events_GetLastID");
                    }

                    // The token is passed to the scalar call, so cancelling stops the wait for the
                    // procedure.
                    tempScalarResult = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"Events_GetLastID{Environment.NewLine}Result:{tempScalarResult}");

                    if (tempScalarResult != null && tempScalarResult != DBNull.Value)
                    {
                        return (int)tempScalarResult;
                    }

                    return 0;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Writes one HistoricalLogRow through Events_Add. Text-like fields are first converted by
        /// the Events_ConfigDB helpers into strings keyed by bracketed parameter names. Numeric and
        /// ID fields are bound directly from the record.
        /// </summary>
        public void Events_AddFromFile(HistoricalLogRow record)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The collection initializer calls Add for each entry, so a repeated key
                    // throws ArgumentException before any command exists. All the Events_ConfigDB
                    // calls run here, before LoadStoredProc. If one of them fails, ParseException
                    // receives a null command.
                    Dictionary<string, string> eventToExecute = new Dictionary<string, string>
                    {
                        { "[Event]", Events_ConfigDB.Event(this, record.Event) },
                        { "[Tenant]", Events_ConfigDB.Tenant(this, record.Tenant) },
                        { "[MilestoneKind]", Events_ConfigDB.MilestoneKind(this, record.MilestoneKind) },
                        { "[InstanceID]", Events_ConfigDB.InstanceID(this, record.InstanceID) },
                        { "[InstanceHost]", Events_ConfigDB.InstanceHost(this, record.InstanceHost) },
                        { "[SampleTime]", Events_ConfigDB.SampleTime(this, record.SampleTime) },
                        { "[User]", Events_ConfigDB.User(this, record.User) },
                        { "[UserHost]", Events_ConfigDB.UserHost(this, record.UserHost) },
                        { "[Object]", Events_ConfigDB.Object(this, record.Object) },
                        { "[ObjectType]", Events_ConfigDB.ObjectType(this, record.ObjectType) },
                        { "[Kind]", Events_ConfigDB.Kind(this, record.Kind) },
                        { "[Type]", Events_ConfigDB.Type(this, record.Type) },
                        { "[Category]", Events_ConfigDB.Category(this, record.Category) },
                        { "[Source]", Events_ConfigDB.Source(this, record.Source) },
                        { "[Cluster]", Events_ConfigDB.Cluster(this, record.Cluster) },
                        { "[InstanceName]", Events_ConfigDB.InstanceName(this, record.InstanceName) },
                        { "[ObjectName]", Events_ConfigDB.ObjectName(this, record.ObjectName) },
                        { "[ObjectPath]", Events_ConfigDB.ObjectPath(this, record.ObjectPath) },
                        { "[ObjectOperators]", Events_ConfigDB.ObjectOperators(this, record.ObjectOperators) },
                        { "[AdditionalPropName]", Events_ConfigDB.AdditionalPropName(this, record.AdditionalPropName) },
                        { "[AdditionalPropValue]", Events_ConfigDB.AdditionalPropValue(this, record.AdditionalPropValue) },
                        { "[SerialNumber]", Events_ConfigDB.SerialNumber(this, record.SerialNumber) },
                        { "[ObjectDescription]", Events_ConfigDB.ObjectDescription(this, record.ObjectDescription) },
                        { "[Param]", Events_ConfigDB.Param(this, record.Param) },
                        { "[DivisionID]", Events_ConfigDB.DivisionID(this, record.DivisionID) },
                        { "[Division]", Events_ConfigDB.Division(this, record.Division) },
                        { "[EmployeeID]", Events_ConfigDB.EmployeeID(this, record.EmployeeID) },
                        { "[MinAuthOperatorLevelID]", Events_ConfigDB.MinAuthOperatorLevelID(this, record.MinAuthOperatorLevelID) },
                        { "[TimeZone]", Events_ConfigDB.TimeZone(this, record.TimeZone) },
                    };

                    // Parameter names with and without brackets are mixed, and each name goes to
                    // WithSqlParam exactly as written. EventDateTime is bound from SampleTime,
                    // which the dictionary also sends as [SampleTime] after conversion.
                    command = this.LoadStoredProc("Events_Add")
                        .WithSqlParam("CameraRef", record.CameraRef)
                        .WithSqlParam("EventPriority", record.EventPriority)
                        .WithSqlParam("EventID", record.EventID)
                        .WithSqlParam("UserID", record.UserID)
                        .WithSqlParam("ObjectID", record.ObjectID)
                        .WithSqlParam("AdditionalPropObjectID", record.AdditionalPropObjectID)
                        .WithSqlParam("ZoneID", record.ZoneID)
                        .WithSqlParam("TimeZoneBias", record.TimeZoneBias)
                        .WithSqlParam("[SampleTimeBias]", record.SampleTimeBias)
                        .WithSqlParam("[CheckImproperTimestamp]", record.CheckImproperTimestamp)
                        .WithSqlParam("EventDateTime", record.SampleTime);

                    // When PrevEventDateTime is null, the parameter is left out entirely rather
                    // than sent as a null value.
                    if (record.PrevEventDateTime != null)
                        command.WithSqlParam("PrevEventDateTime", record.PrevEventDateTime);

                    // Adds each converted field as a string-valued parameter on top of the fixed
                    // ones bound above.
                    foreach (KeyValuePair<string, string> sqlParameter in eventToExecute)
                    {
                        command.WithSqlParam(sqlParameter.Key, sqlParameter.Value);
                    }

                    // The affected-row count returned by ExecuteNonQuery is discarded.
                    command.ExecuteNonQuery();

                    // The debug line covers only the directly bound parameters. None of the
                    // converted dictionary values are logged.
                    logger.LogDebug($"Events_Add @CameraRef={record.CameraRef}, @EventPriority={record.EventPriority}, @EventID={record.EventID}, @UserID={record.UserID}, @ObjectID={record.ObjectID}, @AdditionalPropObjectID={record.AdditionalPropObjectID}, @ZoneID={record.ZoneID}, @TimeZoneBias={record.TimeZoneBias}, @SampleTimeBias={record.SampleTimeBias}, @CheckImproperTimestamp={record.CheckImproperTimestamp}, @EventDateTime={record.SampleTime}, @PrevEventDateTime={record.PrevEventDateTime}");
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
        /// Async form of Events_AddFromFile. It builds the same dictionary and binds the same
        /// parameters, with PrevEventDateTime again left out when null. Its finally block disposes
        /// the command synchronously.
        /// </summary>
        public async Task Events_AddFromFileAsync(HistoricalLogRow record, CancellationToken ct = default)
        {

            IUltraDbCommand command = null;
            try
            {
                // Nothing is returned. Awaiting the helper is what lets any failure reach the
                // catch block.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {

                    // The same unique-key rule applies: a repeated key throws before the command
                    // is built.
                    Dictionary<string, string> eventToExecute = new Dictionary<string, string>
                    {
                        { "[Event]", Events_ConfigDB.Event(this, record.Event) },
                        { "[Tenant]", Events_ConfigDB.Tenant(this, record.Tenant) },
                        { "[MilestoneKind]", Events_ConfigDB.MilestoneKind(this, record.MilestoneKind) },
                        { "[InstanceID]", Events_ConfigDB.InstanceID(this, record.InstanceID) },
                        { "[InstanceHost]", Events_ConfigDB.InstanceHost(this, record.InstanceHost) },
                        { "[SampleTime]", Events_ConfigDB.SampleTime(this, record.SampleTime) },
                        { "[User]", Events_ConfigDB.User(this, record.User) },
                        { "[UserHost]", Events_ConfigDB.UserHost(this, record.UserHost) },
                        { "[Object]", Events_ConfigDB.Object(this, record.Object) },
                        { "[ObjectType]", Events_ConfigDB.ObjectType(this, record.ObjectType) },
                        { "[Kind]", Events_ConfigDB.Kind(this, record.Kind) },
                        { "[Type]", Events_ConfigDB.Type(this, record.Type) },
                        { "[Category]", Events_ConfigDB.Category(this, record.Category) },
                        { "[Source]", Events_ConfigDB.Source(this, record.Source) },
                        { "[Cluster]", Events_ConfigDB.Cluster(this, record.Cluster) },
                        { "[InstanceName]", Events_ConfigDB.InstanceName(this, record.InstanceName) },
                        { "[ObjectName]", Events_ConfigDB.ObjectName(this, record.ObjectName) },
                        { "[ObjectPath]", Events_ConfigDB.ObjectPath(this, record.ObjectPath) },
                        { "[ObjectOperators]", Events_ConfigDB.ObjectOperators(this, record.ObjectOperators) },
                        { "[AdditionalPropName]", Events_ConfigDB.AdditionalPropName(this, record.AdditionalPropName) },
                        { "[AdditionalPropValue]", Events_ConfigDB.AdditionalPropValue(this, record.AdditionalPropValue) },
                        { "[SerialNumber]", Events_ConfigDB.SerialNumber(this, record.SerialNumber) },
                        { "[ObjectDescription]", Events_ConfigDB.ObjectDescription(this, record.ObjectDescription) },
                        { "[Param]", Events_ConfigDB.Param(this, record.Param) },
                        { "[DivisionID]", Events_ConfigDB.DivisionID(this, record.DivisionID) },
                        { "[Division]", Events_ConfigDB.Division(this, record.Division) },
                        { "[EmployeeID]", Events_ConfigDB.EmployeeID(this, record.EmployeeID) },
                        { "[MinAuthOperatorLevelID]", Events_ConfigDB.MinAuthOperatorLevelID(this, record.MinAuthOperatorLevelID) },
                        { "[TimeZone]", Events_ConfigDB.TimeZone(this, record.TimeZone) },
                    };

                    // Uses the same parameter names and sources as the synchronous form, including
                    // EventDateTime taken from SampleTime.
                    command = this.LoadStoredProc("Events_Add")
                        .WithSqlParam("CameraRef", record.CameraRef)
                        .WithSqlParam("EventPriority", record.EventPriority)
                        .WithSqlParam("EventID", record.EventID)
                        .WithSqlParam("UserID", record.UserID)
                        .WithSqlParam("ObjectID", record.ObjectID)
                        .WithSqlParam("AdditionalPropObjectID", record.AdditionalPropObjectID)
                        .WithSqlParam("ZoneID", record.ZoneID)
                        .WithSqlParam("TimeZoneBias", record.TimeZoneBias)
                        .WithSqlParam("[SampleTimeBias]", record.SampleTimeBias)
                        .WithSqlParam("[CheckImproperTimestamp]", record.CheckImproperTimestamp)
                        .WithSqlParam("EventDateTime", record.SampleTime);

                    // Leaves PrevEventDateTime unbound when it is null.
                    if (record.PrevEventDateTime != null)
                        command.WithSqlParam("PrevEventDateTime", record.PrevEventDateTime);

                    // Appends every converted field as a string parameter before execution.
                    foreach (KeyValuePair<string, string> sqlParameter in eventToExecute)
                    {
                        command.WithSqlParam(sqlParameter.Key, sqlParameter.Value);
                    }

                    // The token reaches the database call, so cancelling can interrupt the insert.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"Events_Add @CameraRef={record.CameraRef}, @EventPriority={record.EventPriority}, @EventID={record.EventID}, @UserID={record.UserID}, @ObjectID={record.ObjectID}, @AdditionalPropObjectID={record.AdditionalPropObjectID}, @ZoneID={record.ZoneID}, @TimeZoneBias={record.TimeZoneBias}, @SampleTimeBias={record.SampleTimeBias}, @CheckImproperTimestamp={record.CheckImproperTimestamp}, @EventDateTime={record.SampleTime}, @PrevEventDateTime={record.PrevEventDateTime}");

                }, ct);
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
        /// Inserts one EventType through EventTypes_Add. Each of its eleven properties is passed as
        /// a parameter with the same name.
        /// </summary>
        public void EventTypes_Add(EventType eventType)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // No DbType is given, so the type of each parameter comes from the value
                    // passed.
                    command = this.LoadStoredProc("EventTypes_Add")
                        .WithSqlParam("EventID", eventType.EventID)
                        .WithSqlParam("Event", eventType.Event)
                        .WithSqlParam("EventText", eventType.EventText)
                        .WithSqlParam("ObjectTypeID", eventType.ObjectTypeID)
                        .WithSqlParam("EventCategoryID", eventType.EventCategoryID)
                        .WithSqlParam("SourceID", eventType.SourceID)
                        .WithSqlParam("TypeID", eventType.TypeID)
                        .WithSqlParam("MilestoneKind", eventType.MilestoneKind)
                        .WithSqlParam("IsAlarm", eventType.IsAlarm)
                        .WithSqlParam("NameID", eventType.NameID)
                        .WithSqlParam("HelpID", eventType.HelpID);

                    // The row count is ignored, so a call that inserts nothing is not reported
                    // here.
                    command.ExecuteNonQuery();
                    // This multi-line debug message lists every parameter except EventText.
                    logger.LogDebug($@"EventTypes_Add 
@EventID={eventType.EventID}
@Event={eventType.Event}
@ObjectTypeID={eventType.ObjectTypeID}, 
@EventCategoryID={eventType.EventCategoryID}, 
@SourceID={eventType.SourceID}, 
@TypeID={eventType.TypeID}, 
@MilestoneKind={eventType.MilestoneKind}, 
@NameID={eventType.NameID}, 
@HelpID={eventType.HelpID}, 
@IsAlarm={eventType.IsAlarm}");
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
        /// Async form of EventTypes_Add, with identical parameters. It awaits disposal in the
        /// finally block.
        /// </summary>
        public async Task EventTypes_AddAsync(EventType eventType, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The command is rebuilt on every run of the delegate, since this method has
                    // no null guard.
                    command = this.LoadStoredProc("EventTypes_Add")
                        .WithSqlParam("EventID", eventType.EventID)
                        .WithSqlParam("Event", eventType.Event)
                        .WithSqlParam("EventText", eventType.EventText)
                        .WithSqlParam("ObjectTypeID", eventType.ObjectTypeID)
                        .WithSqlParam("EventCategoryID", eventType.EventCategoryID)
                        .WithSqlParam("SourceID", eventType.SourceID)
                        .WithSqlParam("TypeID", eventType.TypeID)
                        .WithSqlParam("MilestoneKind", eventType.MilestoneKind)
                        .WithSqlParam("IsAlarm", eventType.IsAlarm)
                        .WithSqlParam("NameID", eventType.NameID)
                        .WithSqlParam("HelpID", eventType.HelpID);

                    // The token is passed to the execution, so cancelling can interrupt the
                    // insert.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    // As in the sync form, EventText is left out of the debug message.
                    logger.LogDebug($@"EventTypes_Add
@EventID={eventType.EventID}
@Event={eventType.Event}
@ObjectTypeID={eventType.ObjectTypeID}, 
@EventCategoryID={eventType.EventCategoryID}, 
@SourceID={eventType.SourceID}, 
@TypeID={eventType.TypeID}, 
@MilestoneKind={eventType.MilestoneKind}, 
@NameID={eventType.NameID}, 
@HelpID={eventType.HelpID}, 
@IsAlarm={eventType.IsAlarm}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Reads every row of EventTypes_GetList into EventType objects. It returns an empty list
        /// rather than null when nothing was read.
        /// </summary>
        public IList<EventType> EventTypes_GetList()
        {
            IList<EventType> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The guard makes any repeat run of the delegate reuse the first command.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("EventTypes_GetList");
                    }

                    // The callback stores the mapped rows in the captured result variable, which
                    // the delegate then returns.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<EventType>();
                    });

                    // The list is serialized to JSON for the debug line. When result is null, the
                    // ?. yields null, which interpolates as empty text.
                    logger.LogDebug($"EventTypes_GetList{Environment.NewLine}{result?.ToJson()}");

                    // Callers never receive null from this method.
                    return result ?? new List<EventType>();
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
        /// Async form of EventTypes_GetList. It returns an empty list in place of null in the same
        /// way.
        /// </summary>
        public async Task<IList<EventType>> EventTypes_GetListAsync(CancellationToken ct = default)
        {
            IList<EventType> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Builds the command with no parameters, fresh on each run of the delegate.
                    command = this.LoadStoredProc("EventTypes_GetList");

                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<EventType>();
                    }, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"EventTypes_GetList{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<EventType>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Runs EventTypes_Delete with no parameters and returns nothing. The method itself passes
        /// no filter, so which rows are removed is decided by the procedure.
        /// </summary>
        public void EventTypes_Delete()
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("EventTypes_Delete");
                    }
                    // The affected-row count is ignored.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"EventTypes_Delete");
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
        /// Async form of EventTypes_Delete, with the token passed to both the helper and the
        /// execution.
        /// </summary>
        public async Task EventTypes_DeleteAsync(CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("EventTypes_Delete");
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"EventTypes_Delete");
                },ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Runs HistoricalLog_Delete for a date range and a file name. StartDate and EndDate are
        /// bound as DateTime, and FileName as a non-Unicode string with a fixed size of 255.
        /// </summary>
        public void HistoricalLog_Delete(DateTime StartDate, DateTime EndDate, string FileName)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // The last argument is a callback that sets the parameter's Size to 255
                        // after it is created.
                        command = this.LoadStoredProc("HistoricalLog_Delete")
                            .WithSqlParam("StartDate", DbType.DateTime, StartDate)
                            .WithSqlParam("EndDate", DbType.DateTime, EndDate)
                            .WithSqlParam("FileName", DbType.AnsiString, FileName, p=>p.Size = 255);
                        // The 9000 timeout is set inside the guard. A command reused on a repeat
                        // run therefore keeps the same timeout.
                        command.CommandTimeout = 9000;
                    }

                    // The row count is ignored, so an empty range completes the same way as a
                    // large one.
                    command.ExecuteNonQuery();

                    logger.LogDebug($"HistoricalLog_Delete @StartDate={StartDate}, @EndDate={EndDate}, @FileName={FileName}");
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
        /// Async form of HistoricalLog_Delete, with the same parameter types, size limit and 9000
        /// timeout.
        /// </summary>
        public async Task HistoricalLog_DeleteAsync(DateTime StartDate, DateTime EndDate, string FileName, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("HistoricalLog_Delete")
                            .WithSqlParam("StartDate", DbType.DateTime, StartDate)
                            .WithSqlParam("EndDate", DbType.DateTime, EndDate)
                            .WithSqlParam("FileName", DbType.AnsiString, FileName, p=>p.Size = 255);
                        command.CommandTimeout = 9000;
                    }

                    // The token passed here lets a long delete be cancelled from the caller's
                    // side.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"HistoricalLog_Delete @StartDate={StartDate}, @EndDate={EndDate}, @FileName={FileName}");

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Reads the historical log rows between StartDate and EndDate through
        /// HistoricalLog_GetList. It returns an empty list when nothing comes back.
        /// </summary>
        public IList<Models.MillenniumLog.HistoricalLog> HistoricalLog_GetList(DateTime StartDate, DateTime EndDate)
        {
            IList<Models.MillenniumLog.HistoricalLog> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("HistoricalLog_GetList")
                            .WithSqlParam("StartDate", DbType.DateTime, StartDate)
                            .WithSqlParam("EndDate", DbType.DateTime, EndDate);
                        // The 18000 timeout is the largest used in this set of methods, matching
                        // HistoricalLog_Search.
                        command.CommandTimeout = 18000;
                    }

                    command.ExecuteStoredProc(h =>
                    {
                        // The rows are mapped into the model type named in full, to keep it apart
                        // from the GalleLin.Common.HistoricalLog namespace.
                        result = h.ReadToList<Models.MillenniumLog.HistoricalLog>();
                    });

                    // The whole row list is serialized to JSON for the debug line, so the message
                    // grows with the size of the range.
                    logger.LogDebug($"HistoricalLog_GetList{Environment.NewLine}{result?.ToJson()}");

                    // A null read result becomes an empty list, so callers never receive null.
                    return result ?? new List<Models.MillenniumLog.HistoricalLog>();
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
        /// Async form of HistoricalLog_GetList, with the same guard, 18000 timeout and empty-list
        /// fallback.
        /// </summary>
        public async Task<IList<Models.MillenniumLog.HistoricalLog>> HistoricalLog_GetListAsync(DateTime StartDate, DateTime EndDate, CancellationToken ct = default)
        {
            IList<Models.MillenniumLog.HistoricalLog> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("HistoricalLog_GetList")
                            .WithSqlParam("StartDate", DbType.DateTime, StartDate)
                            .WithSqlParam("EndDate", DbType.DateTime, EndDate);
                        command.CommandTimeout = 18000;
                    }

                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<Models.MillenniumLog.HistoricalLog>();
                    }, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"HistoricalLog_GetList{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<Models.MillenniumLog.HistoricalLog>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Searches the historical log between FromDate and ToDate. Every optional filter defaults
        /// to null and is forwarded as it stands. This method does no filtering itself; how a null
        /// filter is handled is left to HistoricalLog_Search.
        /// </summary>
        public IList<Models.MillenniumLog.HistoricalLog> HistoricalLog_Search(DateTime FromDate, DateTime ToDate, string SearchString = null, string CategoriesFilter = null, string Tenants = null, bool? IsAlarm = null, int? ObjectID = null, ObjectType? ObjectTypeID = null)
        {
            IList<Models.MillenniumLog.HistoricalLog> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // There is no null guard here, so each run of the delegate builds a new
                    // command with all eight parameters.
                    command = this.LoadStoredProc("HistoricalLog_Search")
                            .WithSqlParam("FromDate", FromDate)
                            .WithSqlParam("ToDate", ToDate)
                            .WithSqlParam("SearchString", SearchString)
                            .WithSqlParam("CategoriesFilter", CategoriesFilter)
                            .WithSqlParam("Tenants", Tenants)
                            .WithSqlParam("IsAlarm", IsAlarm)
                            .WithSqlParam("ObjectID", ObjectID)
                            .WithSqlParam("ObjectTypeID", ObjectTypeID);

                    // Unlike the other methods, the parameters are logged before execution. The
                    // debug entry is therefore written even when the procedure later fails.
                    logger.LogDebug(@$"HistoricalLog_Search 
    @FromDate={FromDate}, 
    @ToDate={ToDate}, 
    @SearchString={SearchString},
    @CategoriesFilter={CategoriesFilter}, 
    @Tenants={Tenants}, 
    @IsAlarm={IsAlarm},
    @ObjectID={ObjectID},
    @ObjectTypeID={ObjectTypeID}");

                    // The timeout is set after the command is built and before it runs, and equals
                    // the 18000 used by HistoricalLog_GetList.
                    command.CommandTimeout = 18000;
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<Models.MillenniumLog.HistoricalLog>();
                    });

                    // No matches gives an empty list, not null.
                    return result ?? new List<Models.MillenniumLog.HistoricalLog>();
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
        /// Async form of HistoricalLog_Search. It has the same optional filters, logs before
        /// execution and falls back to an empty list. The ObjectTypeID default of default for a
        /// nullable enum is null.
        /// </summary>
        public async Task<IList<Models.MillenniumLog.HistoricalLog>> HistoricalLog_SearchAsync(DateTime FromDate, DateTime ToDate, string SearchString = null, string CategoriesFilter = null, string Tenants = null, bool? IsAlarm = null, int? ObjectID = null, ObjectType? ObjectTypeID = default, CancellationToken ct = default)
        {
            IList<Models.MillenniumLog.HistoricalLog> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Builds a new command on every run, binding nullable values such as IsAlarm,
                    // ObjectID and ObjectTypeID as given.
                    command = this.LoadStoredProc("HistoricalLog_Search")
                            .WithSqlParam("FromDate", FromDate)
                            .WithSqlParam("ToDate", ToDate)
                            .WithSqlParam("SearchString", SearchString)
                            .WithSqlParam("CategoriesFilter", CategoriesFilter)
                            .WithSqlParam("Tenants", Tenants)
                            .WithSqlParam("IsAlarm", IsAlarm)
                            .WithSqlParam("ObjectID", ObjectID)
                            .WithSqlParam("ObjectTypeID", ObjectTypeID);

                    logger.LogDebug(@$"HistoricalLog_Search 
    @FromDate={FromDate}, 
    @ToDate={ToDate}, 
    @SearchString={SearchString},
    @CategoriesFilter={CategoriesFilter}, 
    @Tenants={Tenants}, 
    @IsAlarm={IsAlarm},
    @ObjectID={ObjectID},
    @ObjectTypeID={ObjectTypeID}");

                    // Sets the same 18000 timeout before the awaited execution.
                    command.CommandTimeout = 18000;
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<Models.MillenniumLog.HistoricalLog>();
                    }, ct: ct).ConfigureAwait(false);

                    return result ?? new List<Models.MillenniumLog.HistoricalLog>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Lists log databases through LogDatabases_GetList. Both dates are optional and are
        /// forwarded even when null.
        /// </summary>
        public IList<LogDatabase> LogDatabases_GetList(DateTime? StartDate = null, DateTime? EndDate = null)
        {
            IList<LogDatabase> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Binds nullable DateTime values with DbType.DateTime, so a missing bound
                        // is sent in its null form rather than skipped.
                        command = this.LoadStoredProc("LogDatabases_GetList")
                                    .WithSqlParam("StartDate", DbType.DateTime, StartDate)
                                    .WithSqlParam("EndDate", DbType.DateTime, EndDate);
                    }

                    // SingleResult limits reading to the first result set, which is mapped to
                    // LogDatabase rows.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<LogDatabase>();
                    }, CommandBehavior.SingleResult);

                    // The debug line holds only the two date parameters, not the rows returned.
                    logger.LogDebug($"ObjectTypes_GetList @StartDate={StartDate}, @EndDate={EndDate}");

                    // An empty list replaces null, so callers can always enumerate the result.
                    return result ?? new List<LogDatabase>();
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
