/*
 * Wraps the stored procedures for elevator alarm records: delete by ID, filtered list, update and
 * add, in sync and async forms. Each method builds its command inside a delegate passed to
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, runs it, logs at debug level, and
 * returns. The command variable is declared outside the delegate so the catch block can pass it to
 * ParseException and the finally block can dispose it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    #region elevator alarms

    public void DCDElevatorAlarms_Delete(Int32 ID)
    {
        // Declared before the try so catch and finally can reach it; it stays null if
        // LoadStoredProc throws, in which case ParseException receives null and disposal is
        // skipped.
        IUltraDbCommand cmd = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, delegate
            {
                // The ??= keeps the command built on the first invocation if the helper calls this
                // delegate again, instead of loading the procedure a second time.
                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                cmd.ExecuteNonQuery();

                logger.LogDebug($"DCDElevatorAlarms_Delete @ID={ID}");
            });
        }
        catch (Exception ex)
        {
            // Throws the exception ParseException returns, so callers see that exception rather
            // than necessarily the original one.
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            cmd?.Dispose();
        }
    }

    /// <summary>
    /// The token goes both to the helper and to the query execution, so cancellation can interrupt
    /// either stage.
    /// </summary>
    public async Task DCDElevatorAlarms_DeleteAsync(Int32 ID, CancellationToken ct = default)
    {
        IUltraDbCommand cmd = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
            {
                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"DCDElevatorAlarms_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            // The null check covers the case where the failure happened before the command was
            // created.
            if (cmd != null)
                await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// ControllerID is sent under the procedure parameter name SiteID, and the reader callback
    /// copies the SiteID column back into ControllerID, so the model and the database use different
    /// names for the same value. Null filters are still sent as parameters, with a null value.
    /// </summary>
    public IList<DCDElevatorAlarm> DCDElevatorAlarms_GetList(
        Int32? ID = null,
        Int32? OperatorID = null,
        Int32? ElevatorID = null,
        Int32? ControllerID = null
        )
    {
        // Assigned only inside the reader callback; if that callback never runs, it stays null and
        // is replaced by an empty list on return.
        IList<DCDElevatorAlarm> result = null;
        IUltraDbCommand cmd = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, delegate
            {

                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                    .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                cmd.ExecuteStoredProc(delegate (EFExtensions.SprocResults h)
                {
                    result = h.ReadToList<DCDElevatorAlarm>(delegate (DCDElevatorAlarm o, IDataReader r)
                    {
                        // The unboxing cast requires SiteID to hold a non-null integer; a DBNull
                        // in that column throws InvalidCastException for the whole call.
                        o.ControllerID = (Int32)r["SiteID"];
                    });
                });

                // The full result list is serialized into the log, so the size of a debug log
                // entry grows with the number of rows returned.
                logger.LogDebug($"DCDElevatorAlarms_GetList @ID={ID}, @OperatorID={OperatorID}," +
                    $"@ElevatorID={ElevatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                // Callers receive an empty list instead of null, for example when no rows match
                // the filters.
                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            cmd?.Dispose();
        }
    }

    /// <summary>
    /// Mirrors the synchronous list method, with the token passed to the procedure execution, the
    /// row reader and the helper.
    /// </summary>
    public async Task<IList<DCDElevatorAlarm>> DCDElevatorAlarms_GetListAsync(
        Int32? ID = null,
        Int32? OperatorID = null,
        Int32? ElevatorID = null,
        Int32? ControllerID = null,
        CancellationToken ct = default
        )
    {
        IList<DCDElevatorAlarm> result = null;
        IUltraDbCommand cmd = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
            {
                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                    .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                await cmd.ExecuteStoredProcAsync(async delegate (EFExtensions.SprocResults h)
                {
                    result = await h.ReadToListAsync<DCDElevatorAlarm>(delegate (DCDElevatorAlarm o, IDataReader r)
                    {
                        o.ControllerID = (Int32)r["SiteID"];
                    }, ct: ct).ConfigureAwait(false);
                }, ct: ct).ConfigureAwait(false);

                logger.LogDebug($"DCDElevatorAlarms_GetList @ID={ID}, @OperatorID={OperatorID}," +
                    $"@ElevatorID={ElevatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            if (cmd != null)
                await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Number, ShuntDelay and Priority are sent as DbType.Byte, so their values must fit in 0 to
    /// 255. Name and Description are sized at 150 characters.
    /// </summary>
    public void DCDElevatorAlarms_Update(DCDElevatorAlarm alarm)
    {
        IUltraDbCommand cmd = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, delegate
            {
                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_Update")
                    .WithSqlParam("ID", DbType.Int32, alarm.ID)
                    .WithSqlParam("Name", DbType.String, alarm.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, alarm.Description, p => p.Size = 150)
                    .WithSqlParam("ElevatorID", DbType.Int32, alarm.ElevatorID)
                    .WithSqlParam("Number", DbType.Byte, alarm.Number)
                    .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                    .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                    .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                    ;
                // The affected-row count from ExecuteNonQuery is not inspected here.
                cmd.ExecuteNonQuery();

                logger.LogDebug($"DCDElevatorAlarms_Update {alarm.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            cmd?.Dispose();
        }
    }

    /// <summary>
    /// No ID parameter is sent. The procedure's scalar result becomes the new ID, which is written
    /// back onto the passed-in object.
    /// </summary>
    public async Task<DCDElevatorAlarm> DCDElevatorAlarms_AddAsync(DCDElevatorAlarm alarm,
        CancellationToken ct = default)
    {
        IUltraDbCommand cmd = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
            {
                cmd ??= this.LoadStoredProc("DCDElevatorAlarms_Add")
                    .WithSqlParam("Name", DbType.String, alarm.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, alarm.Description, p => p.Size = 150)
                    .WithSqlParam("ElevatorID", DbType.Int32, alarm.ElevatorID)
                    .WithSqlParam("Number", DbType.Byte, alarm.Number)
                    .WithSqlParam("IgnoreTimePeriodID", DbType.Int32, alarm.IgnoreTimePeriodID)
                    .WithSqlParam("ShuntDelay", DbType.Byte, alarm.ShuntDelay)
                    .WithSqlParam("Priority", DbType.Byte, alarm.Priority)
                    ;
                // The unboxing cast requires the scalar to be a boxed Int32; a null scalar throws
                // NullReferenceException, and any other numeric type, such as a decimal, throws
                // InvalidCastException.
                alarm.ID = (Int32)await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"DCDElevatorAlarms_Add {alarm.ToJson()}");
                // Returns the same instance the caller passed in, now carrying the ID assigned by
                // the database.
                return alarm;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
        }
        finally
        {
            if (cmd != null)
                await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }
    #endregion
}
