/*
 * Wraps stored procedures that copy time periods and that list, add and delete time-period/tenant
 * links, mostly as sync and async pairs. Each method that runs a procedure builds its command with
 * LoadStoredProc and WithSqlParam inside a delegate passed to ExecuteCode or ExecuteCodeAsync,
 * then logs the call through logger. The command is held in a local declared outside the delegate,
 * so the catch block can hand it to ExecutionExceptionHelper.ParseException and the finally block
 * can dispose it. Whatever ParseException returns is what callers see thrown.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        public async Task<IList<string>> TimePeriods_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            var result = new List<string>();
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    result = new List<string>();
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
        /// Runs TimePeriods_Copy and returns the first column of the first row, unboxed to int.
        /// </summary>
        public int TimePeriods_Copy(int ID, string Prefix, int TenantID)
        {
            int result;
            IUltraDbCommand command = null;

            try
            {
                return (this.ExecuteCode(() =>
                {
                    // The null check means that if the delegate runs again, it reuses the command
                    // built on the first run instead of building and leaking a second one.
                    if (command == null)
                    {
                        // Prefix is bound with an explicit string type and a size of 150, while ID
                        // and TenantID take their types from the values. The nameof calls tie the
                        // SQL parameter names to the C# parameter names, so renaming either one
                        // renames the other.
                        command = this.LoadStoredProc("TimePeriods_Copy")
                             .WithSqlParam("Prefix", DbType.String, Prefix, p => { p.Size = 150; })
                             .WithSqlParam(nameof(ID), ID)
                             .WithSqlParam(nameof(TenantID), TenantID);
                    }

                    // The unboxing cast needs an int scalar. A null result throws
                    // NullReferenceException and a DBNull result throws InvalidCastException, and
                    // both reach the catch below.
                    result = (int)command.ExecuteScalar();
                    logger.LogDebug($"TimePeriods_Copy @ID = {ID}, @Prefix={Prefix}, @TenantID={TenantID}");
                    return result;
                }));
            }
            catch (Exception ex)
            {
                // command is still null here if LoadStoredProc or WithSqlParam threw, so
                // ParseException must accept a null command.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed whether the call succeeded or failed. It stays null, and
                // nothing is disposed, if building it failed.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async twin of TimePeriods_Copy. ct goes both to ExecuteCodeAsync and to
        /// ExecuteScalarAsync, so cancellation can stop either the wrapper or the query itself.
        /// </summary>
        public async Task<int> TimePeriods_CopyAsync(int ID, string Prefix, int TenantID, CancellationToken ct = default)
        {
            int result;
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriods_Copy")
                             .WithSqlParam("Prefix", DbType.String, Prefix, p => { p.Size = 150; })
                             .WithSqlParam(nameof(ID), ID)
                             .WithSqlParam(nameof(TenantID), TenantID);
                    }

                    // The same unboxing rules as the sync version apply to the awaited scalar.
                    result = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriods_Copy @ID = {ID}, @Prefix={Prefix}, @TenantID={TenantID}");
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
        /// Reads every row of the single result set into TimePeriodTenant objects. A null
        /// TimePeriodID is passed on to the procedure as is.
        /// </summary>
        public IList<TimePeriodTenant> TimePeriodTenants_GetList(int? TimePeriodID)
        {
            IList<TimePeriodTenant> result = null;
            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriodTenants_GetList")
                             .WithSqlParam(nameof(TimePeriodID), TimePeriodID);
                    }

                    // result is assigned inside the reader callback, which is why it is declared
                    // outside both lambdas. SingleResult tells the reader that only the first
                    // result set is needed.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<TimePeriodTenant>();
                    }, CommandBehavior.SingleResult);
                    // result?.ToJson() keeps the log from throwing when the callback never
                    // assigned result. In that case the text after the newline is empty.
                    logger.LogDebug($"TimePeriodTenants_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers never get null back: if the callback did not set result, an empty
                    // list takes its place.
                    return result ?? new List<TimePeriodTenant>();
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

        public async Task<IList<TimePeriodTenant>> TimePeriodTenants_GetListAsync(int? TimePeriodID, CancellationToken ct = default)
        {
            IList<TimePeriodTenant> result = null;
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriodTenants_GetList")
                             .WithSqlParam(nameof(TimePeriodID), TimePeriodID);
                    }

                    // Async twin of the list read. Unlike the sync version, the debug log runs
                    // inside the callback, so it is written only if the callback runs.
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<TimePeriodTenant>();
                        logger.LogDebug($"TimePeriodTenants_GetList @TimePeriodID={TimePeriodID}{Environment.NewLine}{result?.ToJson()}");
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    return result ?? new List<TimePeriodTenant>();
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
        /// A null item throws NullReferenceException when item.TimePeriodID is read inside the
        /// delegate, so it goes through ParseException like a database error.
        /// </summary>
        public void TimePeriodTenants_Add(TimePeriodTenant item)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriodTenants_Add")
                             .WithSqlParam("TimePeriodID", item.TimePeriodID)
                             .WithSqlParam("TenantID", item.TenantID)
                             ;
                    }

                    // The affected-row count is discarded, so a link that was never inserted is
                    // not reported here.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"TimePeriodTenants_Add @TimePeriodID = {item.TimePeriodID}, @TenantID = {item.TenantID}");

                    return;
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
        /// Async twin of TimePeriodTenants_Add. ct flows to both the wrapper and
        /// ExecuteNonQueryAsync.
        /// </summary>
        public async Task TimePeriodTenants_AddAsync(TimePeriodTenant item, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriodTenants_Add")
                             .WithSqlParam("TimePeriodID", item.TimePeriodID)
                             .WithSqlParam("TenantID", item.TenantID)
                             ;
                    }

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"TimePeriodTenants_Add @TimePeriodID = {item.TimePeriodID}, @TenantID = {item.TenantID}");

                    return;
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
        /// Removes time-period/tenant links. TenantID defaults to null when the caller leaves it
        /// out, and it is passed to the procedure unchanged alongside the operator ID.
        /// </summary>
        public void TimePeriodTenants_Delete(int TimePeriodID, int OperatorID, int? TenantID = null)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("TimePeriodTenants_Delete")
                             .WithSqlParam("TimePeriodID", TimePeriodID)
                             .WithSqlParam("OperatorID", OperatorID)
                             .WithSqlParam("TenantID", TenantID)
                             ;
                    }

                    command.ExecuteNonQuery();
                    // A null TenantID interpolates as empty text. For example, TimePeriodID 5,
                    // OperatorID 2 and no tenant log "@TimePeriodID = 5, @OperatorID = 2,
                    // @TenantID=".
                    logger.LogDebug($"TimePeriodTenants_Delete @TimePeriodID = {TimePeriodID}, @OperatorID = {OperatorID}, @TenantID={TenantID}");

                    return;
                });
            }
            catch (Exception ex)
            {
                // As in the other methods, the exception returned by ParseException replaces the
                // original, with the possibly null command passed in for context.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
    }
}
