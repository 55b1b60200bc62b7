/*
 * Runs the alarm stored procedures: it reads the list of active alarms, updates one alarm and
 * returns a scalar id, and reads a page of alarms along with a MaxID. Every method follows the
 * same pattern. A command variable lives outside the delegate given to ExecutionExceptionHelper
 * and is built only when still null. It is then executed and the outcome logged at debug level.
 * Any exception is passed to ParseException and its result thrown, and the command is disposed in
 * finally. Each async twin loads its procedure by the nameof of the sync method, so both forms
 * call the same procedure.
 */
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext
    {
        /// <summary>
        /// Never returns null: with no rows read, an empty list is returned.
        /// </summary>
        public IList<ActiveAlarm> Alarms_GetActiveList(
            int? AlarmSettingsID = default)
        {
            // Declared outside both lambdas so the reader callback can hand its list back to the
            // outer delegate, which logs and returns it.
            IList<ActiveAlarm> result = null!;

            // Kept outside the try so catch and finally can reach it; it stays null if
            // LoadStoredProc itself throws, which is why finally uses ?. here.
            IUltraDbCommand command = null!;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // AlarmSettingsID defaults to null and is passed with an explicit Int32
                        // type whether or not it has a value.
                        command = this.LoadStoredProc(nameof(Alarms_GetActiveList))
                        .WithSqlParam("AlarmSettingsID", DbType.Int32, AlarmSettingsID)
                        ;
                    }
                    // SingleResult reads only the first result set the procedure returns.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<ActiveAlarm>();
                    }, CommandBehavior.SingleResult);
                    // The log runs before the null fallback, so a null list logs as an empty line
                    // while the caller still gets an empty list.
                    logger.LogDebug($"Alarms_GetActiveList @AlarmSettingsID={AlarmSettingsID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ActiveAlarm>();
                });
            }
            catch (Exception ex)
            {
                // The command is handed over even when it is still null, so the helper gets
                // whatever state the failure left.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal happens once per method call, after the whole delegate finishes, so a
                // command reused across delegate runs is released only at the end.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Unlike the sync form, ct flows both to the execution helper and to the row read.
        /// </summary>
        public async Task<IList<ActiveAlarm>> Alarms_GetActiveListAsync(
            int? AlarmSettingsID = default,
             CancellationToken ct = default)
        {
            IUltraDbCommand command = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Declared inside the delegate so each run starts from null and stale rows
                    // from an earlier pass cannot leak through.
                    IList<ActiveAlarm>? result = null;
                    if (command == null)
                    {
                        command = this.LoadStoredProc(nameof(Alarms_GetActiveList))
                        .WithSqlParam("AlarmSettingsID", DbType.Int32, AlarmSettingsID)
                        ;
                    }
                    // The callback is async, so the row read is awaited inside the execution and
                    // finishes before the log and return below.
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        // int.MaxValue as the row limit means every row in the set is read.
                        result = await h.ReadToListAsync<ActiveAlarm>(default, int.MaxValue, ct).ConfigureAwait(false);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"Alarms_GetActiveList @AlarmSettingsID={AlarmSettingsID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<ActiveAlarm>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                await (command?.DisposeAsync() ?? ValueTask.CompletedTask).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the id of the history row the update made; nullable arguments go to the
        /// procedure as NULL.
        /// </summary>
        public int Alarms_Update(
            int AlarmID,
            AlarmState? AlarmStateID,
            RoutingLevel? RoutingLevel,
            byte? AckCount,
            byte? Acknowlegements,
            string? Comments,
            int? MellaTorClipID = default)
        {
            IUltraDbCommand command = null!;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // No DbType is given here, unlike the other methods; the parameter type is
                        // left to WithSqlParam for each argument.
                        command = this.LoadStoredProc(nameof(Alarms_Update))
                        .WithSqlParam("AlarmID", AlarmID)
                        .WithSqlParam("AlarmStateID", AlarmStateID)
                        .WithSqlParam("RoutingLevel", RoutingLevel)
                        .WithSqlParam("AckCount", AckCount)
                        .WithSqlParam("Acknowlegements", Acknowlegements)
                        .WithSqlParam("Comments", Comments)
                        .WithSqlParam("MellaTorClipID", MellaTorClipID)
                        ;
                    }
                    // The history id the update made.
                    return Convert.ToInt32(command.ExecuteScalar());
                });
            }
            catch (Exception ex)
            {
                // Same handling as the other methods: the helper's result is thrown, with the
                // possibly null command.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Takes the same arguments as Alarms_Update plus ct, which reaches both the helper and the
        /// scalar call.
        /// </summary>
        public async Task<int> Alarms_UpdateAsync(
            int AlarmID,
            AlarmState? AlarmStateID,
            RoutingLevel? RoutingLevel,
            byte? AckCount,
            byte? Acknowlegements,
            string? Comments,
            int? MellaTorClipID = default,
             CancellationToken ct = default)
        {
            IUltraDbCommand command = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc(nameof(Alarms_Update))
                        .WithSqlParam("AlarmID", AlarmID)
                        .WithSqlParam("AlarmStateID", AlarmStateID)
                        .WithSqlParam("RoutingLevel", RoutingLevel)
                        .WithSqlParam("AckCount", AckCount)
                        .WithSqlParam("Acknowlegements", Acknowlegements)
                        .WithSqlParam("Comments", Comments)
                        .WithSqlParam("MellaTorClipID", MellaTorClipID)
                        ;
                    }
                    // Convert.ToInt32 returns 0 for a null scalar, but throws for DBNull.Value or
                    // for text that is not a number.
                    return Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                await (command?.DisposeAsync() ?? ValueTask.CompletedTask).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// FirstID and TopID go through to the procedure unchanged; the second result set gives
        /// MaxID for the next call.
        /// </summary>
        public GetAlarmsResult Alarms_GetList(
            int MaxRecords,
            int OperatorID,
            string Tenants,
            int FirstID,
            int TopID)
        {
            // Created before the delegate, so a repeated run refills the same object.
            GetAlarmsResult result = new GetAlarmsResult();

            IUltraDbCommand command = null!;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Tenants goes over as a single String parameter, so any list it holds
                        // must already be encoded in that one string.
                        command = this.LoadStoredProc(nameof(Alarms_GetList))
                        .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("Tenants", DbType.String, Tenants)
                        .WithSqlParam("FirstID", DbType.Int32, FirstID)
                        .WithSqlParam("TopID", DbType.Int32, TopID)
                        ;
                    }
                    // Two result sets are read: alarm rows first, then one row holding MaxID.
                    command.ExecuteStoredMultiplyResultSetProc(h =>
                    {
                        // The alarm rows must be read before NextResult, since the reader moves
                        // forward only; after it, the first set can no longer be reached.
                        result.Alarms = h.ReadToList<Alarm>();
                        // The return value of NextResult is not checked; the Read below decides
                        // whether MaxID is set.
                        h.NextResult();
                        // The raw reader is used for the second set because it holds one scalar
                        // column, not rows to map to a model.
                        var reader = h.Reader;
                        // If the second set has no row, MaxID keeps its default value.
                        if (reader.Read())
                        {
                            // The cast needs MaxID to be an int column; NULL or another numeric
                            // type would throw.
                            result.MaxID = (int)reader["MaxID"];
                        }
                    }, CommandBehavior.Default);
                    // Logs all five inputs and the result as JSON, including both the alarm list
                    // and MaxID.
                    logger.LogDebug($"Alarms_GetList @MaxRecords={MaxRecords}, @OperatorID={OperatorID}, @Tenants={Tenants}, @FirstID={FirstID}, @TopID={TopID}{Environment.NewLine}{result?.ToJson()}");
                    // This is the object created before the delegate, so any later run of the
                    // delegate overwrites its fields rather than making a new one.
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
    }
}
