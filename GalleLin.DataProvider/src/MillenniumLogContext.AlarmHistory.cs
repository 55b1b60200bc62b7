/*
 * Reads alarm history through stored procedures: the last alarm ID, and the last recorded state of
 * one alarm, each as a blocking and a Task-based method. Each method loads its procedure inside a
 * delegate passed to ExecutionExceptionHelper, runs it as a scalar, logs the result at debug level
 * and maps a null or DBNull result to a default. Any exception is handed, with the command, to
 * ExecutionExceptionHelper.ParseException, and the exception that call returns is thrown. The
 * command is disposed in finally whether or not the call succeeded.
 */
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext
    {
        public int AlarmHistory_GetLastID()
        {
            // Declared outside the delegate so the catch and finally blocks can reach it. It stays
            // null if loading the procedure fails, which is why finally uses ?. before Dispose.
            IUltraDbCommand command = null!;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The procedure is loaded only on the delegate's first run, so if the helper
                    // runs the delegate again, the same command is reused and stays the one that
                    // finally disposes.
                    if (command == null)
                    {
                        command = this.LoadStoredProc(nameof(AlarmHistory_GetLastID));
                    }
                    var result = command.ExecuteScalar();
                    logger.LogDebug($"AlarmHistory_GetLastID{Environment.NewLine}{result}");
                    // An empty result set or a NULL value gives 0. Any other value is unboxed to
                    // int, so a boxed value of another type, such as a long, raises
                    // InvalidCastException and goes through ParseException.
                    if (result != null && result != DBNull.Value)
                    {
                        return (int)result;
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
        public async Task<int> AlarmHistory_GetLastIDAsync(CancellationToken ct = default)
        {
            IUltraDbCommand command = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        // nameof gives AlarmHistory_GetLastID without the Async suffix, so both
                        // overloads call the same procedure.
                        command = this.LoadStoredProc(nameof(AlarmHistory_GetLastID));
                    }
                    var result = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AlarmHistory_GetLastID{Environment.NewLine}{result}");
                    if (result == null || result == DBNull.Value)
                    {
                        return 0;
                    }

                    return (int)result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // When command is null, the ?? falls back to a completed ValueTask, so there is
                // always something to await.
                await (command?.DisposeAsync() ?? ValueTask.CompletedTask).ConfigureAwait(false);
            }
        }

        public AlarmState AlarmHistory_GetLastState(int AlarmID)
        {
            IUltraDbCommand command = null!;
            var state = AlarmState.Unknown;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc(nameof(AlarmHistory_GetLastState))
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        ;
                    }
                    var result = command.ExecuteScalar();
                    // A missing or NULL state becomes AlarmState.Unknown; otherwise
                    // Converter.ToEnum maps the scalar to the enum. The converted state, not the
                    // raw value, is what gets logged.
                    state = result == null || result == DBNull.Value ? AlarmState.Unknown : Converter.ToEnum<AlarmState>(result);
                    logger.LogDebug($"AlarmHistory_GetLastState @AlarmID={AlarmID}{Environment.NewLine}{state}");
                    return state;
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
        public async Task<AlarmState> AlarmHistory_GetLastStateAsync(int AlarmID,
             CancellationToken ct = default)
        {
            IUltraDbCommand command = null!;
            var state = AlarmState.Unknown;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        // Passes AlarmID as an Int32 parameter of the same name to the same
                        // procedure as the blocking overload.
                        command = this.LoadStoredProc(nameof(AlarmHistory_GetLastState))
                        .WithSqlParam("AlarmID", DbType.Int32, AlarmID)
                        ;
                    }
                    var result = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    state = result == null || result == DBNull.Value ? AlarmState.Unknown : Converter.ToEnum<AlarmState>(result);
                    logger.LogDebug($"AlarmHistory_GetLastState @AlarmID={AlarmID}{Environment.NewLine}{state}");
                    return state;
                }).ConfigureAwait(false);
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
    }
}
