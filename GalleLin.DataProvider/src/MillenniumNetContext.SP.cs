/*
 * Wraps stored procedures for door emergency schedules and elevator alarms as methods on the
 * shared context, with sync and async variants. Each method builds a command from a procedure name
 * and typed parameters inside ExecuteCode or ExecuteCodeAsync, runs it, and logs the parameters or
 * result at debug level. The command variable is declared outside the wrapper so the catch block
 * can pass it to ExecutionExceptionHelper.ParseException and the finally block can dispose it. The
 * async variants pass the cancellation token to the wrapper and dispose through DisposeAsync.
 */
namespace GalleLin.DataProvider;

using System.Runtime.CompilerServices;
using System.Xml.Schema;
using GalleLin.Common;
using GalleLin.Common.Exceptions;
using GalleLin.Common.Extensions;
using GalleLin.Common.Models;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.MillenniumNet.BfpmFunctions;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.BioEntry;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Enums;
using GalleLin.DataProvider.Models.MillenniumNet.MillenniumRESTApi;

public partial class MillenniumNetContext
{
    #region DCDDoorsEmergencySchedules
    #region DCDDoorsEmergencySchedules_Add

    /// <summary>
    /// Links one schedule to one door through the Add procedure and returns nothing.
    /// </summary>
    public void DCDDoorsEmergencySchedules_Add(int DoorID, int ScheduleID)
    {
        // Declared before the try so catch and finally can reach it. It stays null if
        // LoadStoredProc or a WithSqlParam call throws, so ParseException then receives null and
        // nothing is disposed.
        IUltraDbCommand command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                // The ??= builds the command only the first time the lambda runs. If the wrapper
                // invokes the lambda again, the existing command is reused, so no second command
                // is left undisposed.
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_Add")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID)
                    .WithSqlParam("ScheduleID", System.Data.DbType.Int32, ScheduleID);

                (command as System.Data.IDbCommand).ExecuteNonQuery();
                // This logs only after ExecuteNonQuery returns, so a failed call writes no debug
                // entry here.
                logger.LogDebug("DCDDoorsEmergencySchedules_Add " + 
                    $"@DoorID={DoorID}, @ScheduleID={ScheduleID}");
            });
        }
        catch (Exception e)
        {
            // Every exception, including one raised while building the command, is replaced by
            // whatever ParseException returns, and that result is thrown.
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    public async Task DCDDoorsEmergencySchedules_AddAsync(int DoorID, int ScheduleID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_Add")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID)
                    .WithSqlParam("ScheduleID", System.Data.DbType.Int32, ScheduleID);

                // ct reaches both ExecuteCodeAsync and the query itself, so cancellation can
                // interrupt the database call as well as the wrapper.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug("DCDDoorsEmergencySchedules_Add " + 
                    $"@DoorID={DoorID}, @ScheduleID={ScheduleID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            // The null check is needed because the await cannot use the ?. form that the sync
            // version uses.
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    #endregion DCDDoorsEmergencySchedules_Add

    #region DCDDoorsEmergencySchedules_Delete

    /// <summary>
    /// ScheduleID defaults to null and is passed to the procedure as given. Any filtering based on
    /// a null value is done by the procedure, not here.
    /// </summary>
    public void DCDDoorsEmergencySchedules_Delete(int DoorID, int? ScheduleID = null)
    {
        IUltraDbCommand command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_Delete")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID)
                    .WithSqlParam("ScheduleID", System.Data.DbType.Int32, ScheduleID);

                (command as System.Data.IDbCommand).ExecuteNonQuery();
                logger.LogDebug("DCDDoorsEmergencySchedules_Delete " + 
                    $"@DoorID={DoorID}, @ScheduleID={ScheduleID}");
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    public async Task DCDDoorsEmergencySchedules_DeleteAsync(int DoorID, int? ScheduleID = null, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_Delete")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID)
                    .WithSqlParam("ScheduleID", System.Data.DbType.Int32, ScheduleID);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug("DCDDoorsEmergencySchedules_Delete " +
                    $"@DoorID={DoorID}, @ScheduleID={ScheduleID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    #endregion DCDDoorsEmergencySchedules_Delete

    #region DCDDoorsEmergencySchedules_GetList

    /// <summary>
    /// Returns the ScheduleID values the GetList procedure yields for one door. The result is never
    /// null.
    /// </summary>
    public IList<int> DCDDoorsEmergencySchedules_GetList(int DoorID)
    {
        // Assigned only inside the reader callback, so it stays null if that callback never runs.
        IList<int> result = null;
        IUltraDbCommand command = null;
        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_GetList")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID);

                command.ExecuteStoredProc(
                    h => {
                        // Each row is read into a helperInt by unboxing the ScheduleID column to
                        // int, and the rows are then projected to bare ints. For example, rows
                        // holding 3 and 7 give [3, 7] in reader order.
                        result = h.ReadToList<helperInt>((o, r) => {
                                    o.ID = (int)r["ScheduleID"];
                                }, int.MaxValue)
                                .Select(x => x.ID)
                                .ToList();
                    }, System.Data.CommandBehavior.SingleResult
                );

                logger.LogDebug(
                    $"DCDDoorsEmergencySchedules_GetList({DoorID}) " + System.Environment.NewLine +
                    $"{result?.ToJson()}"
                );
                // Falls back to an empty list, so callers never have to check for null.
                return result ?? [];
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    public async Task<IList<int>> DCDDoorsEmergencySchedules_GetListAsync(int DoorID, CancellationToken ct = default)
    {
        IList<int> result = null;
        IUltraDbCommand command = null;

        try
        {
            // The lambda is synchronous and returns a completed Task. Only the wrapper is awaited;
            // ExecuteStoredProc itself runs synchronously on the calling thread.
            return await this.ExecuteCodeAsync(() =>
            {
                command ??= this
                    .LoadStoredProc("DCDDoorsEmergencySchedules_GetList")
                    .WithSqlParam("DoorID", System.Data.DbType.Int32, DoorID);

                command.ExecuteStoredProc(
                    h => {
                        result = h.ReadToList<helperInt>((o, r) => {
                                    o.ID = (int)r["ScheduleID"];
                                }, int.MaxValue)
                                .Select(x => x.ID)
                                .ToList();
                    }, System.Data.CommandBehavior.SingleResult
                );

                logger.LogDebug(
                    $"DCDDoorsEmergencySchedules_GetList({DoorID}) " + System.Environment.NewLine +
                    $"{result?.ToJson()}"
                );
                // Task.FromResult adapts the synchronous result to the Func<Task<...>> shape that
                // ExecuteCodeAsync expects.
                return Task.FromResult(result ?? [] );
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    #endregion DCDDoorsEmergencySchedules_GetList
    #endregion DCDDoorsEmergencySchedules

    /// <summary>
    /// Inserts an elevator alarm and writes the new ID into the passed object. The object is
    /// mutated in place and the same instance is returned.
    /// </summary>
    public DCDElevatorAlarm DCDElevatorAlarms_Add(DCDElevatorAlarm alarm)
    {
        IUltraDbCommand command = null;
        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this
                    .LoadStoredProc("DCDElevatorAlarms_Add")
                    .WithSqlParam("Name", System.Data.DbType.String, alarm.Name, p => p.Size = 150)
                    .WithSqlParam("Description", System.Data.DbType.String, alarm.Description, p => p.Size = 150)
                    .WithSqlParam("ElevatorID", System.Data.DbType.Int32, alarm.ElevatorID)
                    .WithSqlParam("Number", System.Data.DbType.Byte, alarm.Number)
                    .WithSqlParam("IgnoreTimePeriodID", System.Data.DbType.Int32, alarm.IgnoreTimePeriodID)
                    .WithSqlParam("ShuntDelay", System.Data.DbType.Byte, alarm.ShuntDelay)
                    .WithSqlParam("Priority", System.Data.DbType.Byte, alarm.Priority)
                ;
                // The first column of the first row returned by the procedure is unboxed directly
                // to int. Any other boxed type, or a null result, makes this cast throw, and the
                // exception then goes through ParseException.
                alarm.ID = (int)(command as System.Data.IDbCommand).ExecuteScalar();
                // The log is written after ID is set, so the JSON includes the new key.
                logger.LogDebug("DCDElevatorAlarms_Add " + alarm.ToJson());
                return alarm;
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
}
