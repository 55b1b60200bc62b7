/*
 * Wraps the stored procedures for operator two-factor settings and operator-to-tenant links, with
 * a synchronous and an asynchronous method for most of them. Each method builds its command inside
 * the delegate passed to ExecuteCode or ExecuteCodeAsync, runs it, and writes a debug log line.
 * Any exception reaching the catch goes to ExecutionExceptionHelper.ParseException together with
 * the command, and whatever that returns is thrown. The finally block disposes the command if one
 * was created. The command is assigned with ??=-style coalescing, so if the delegate is invoked
 * again, the command built on the first pass is reused instead of loaded anew.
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
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Runs Operators_ClearTFA_Secret for a single operator, passing the ID as an Int32
        /// parameter whose name comes from nameof(ID).
        /// </summary>
        public async Task Operators_ClearTFA_SecretAsync(int ID, CancellationToken ct = default)
        {
            // Declared outside the delegate so that catch and finally can reach it. If the failure
            // happens before LoadStoredProc returns, ParseException receives null.
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("Operators_ClearTFA_Secret")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    // The token is given both to ExecuteCodeAsync and to the execution itself, so
                    // cancellation can stop either the wrapper or the running statement.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug($"Operators_ClearTFA_Secret @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Disposes asynchronously, and only when the delegate got far enough to assign a
                // command.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronous form of Operators_SetTFA_ForAll. The procedure is loaded without any
        /// parameters.
        /// </summary>
        public void Operators_SetTFA_ForAll()
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("Operators_SetTFA_ForAll");

                    command.ExecuteNonQuery();
                    this.logger.LogDebug($"Operators_SetTFA_ForAll");
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Skips disposal when the exception happened before the command existed.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous twin of Operators_SetTFA_ForAll. It follows the same load, execute, log and
        /// dispose sequence, but awaits each step.
        /// </summary>
        public async Task Operators_SetTFA_ForAllAsync(CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("Operators_SetTFA_ForAll");

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug($"Operators_SetTFA_ForAll");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Links an operator to a tenant by passing both IDs as Int32 parameters. A null
        /// operatorTenant throws while the parameters are being built, before command is assigned.
        /// </summary>
        public void OperatorTenants_Add(OperatorTenant operatorTenant)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_Add")
                    .WithSqlParam(nameof(OperatorTenant.OperatorID), DbType.Int32, operatorTenant.OperatorID)
                    .WithSqlParam(nameof(OperatorTenant.TenantID), DbType.Int32, operatorTenant.TenantID);

                    command.ExecuteNonQuery();
                    // The log lists TenantID before OperatorID, the reverse of the order in which
                    // the parameters are added.
                    this.logger.LogDebug($"OperatorTenants_Add @TenantID={operatorTenant.TenantID}, @OperatorID={operatorTenant.OperatorID}");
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

        /// <summary>
        /// Asynchronous form of OperatorTenants_Add. It takes the same two parameters and has the
        /// same null-argument behaviour.
        /// </summary>
        public async Task OperatorTenants_AddAsync(OperatorTenant operatorTenant, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_Add")
                    .WithSqlParam(nameof(OperatorTenant.OperatorID), DbType.Int32, operatorTenant.OperatorID)
                    .WithSqlParam(nameof(OperatorTenant.TenantID), DbType.Int32, operatorTenant.TenantID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug($"OperatorTenants_Add @TenantID={operatorTenant.TenantID}, @OperatorID={operatorTenant.OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes the operator-tenant link identified by OperatorID and TenantID. Nothing is
        /// returned, so the caller cannot tell whether any row matched.
        /// </summary>
        public void OperatorTenants_Delete(OperatorTenant operatorTenant)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_Delete")
                    .WithSqlParam(nameof(OperatorTenant.OperatorID), DbType.Int32, operatorTenant.OperatorID)
                    .WithSqlParam(nameof(OperatorTenant.TenantID), DbType.Int32, operatorTenant.TenantID);

                    command.ExecuteNonQuery();
                    this.logger.LogDebug($"OperatorTenants_Delete @TenantID={operatorTenant.TenantID}, @OperatorID={operatorTenant.OperatorID}");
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

        /// <summary>
        /// Asynchronous form of OperatorTenants_Delete. The token flows to both the wrapper and
        /// ExecuteNonQueryAsync.
        /// </summary>
        public async Task OperatorTenants_DeleteAsync(OperatorTenant operatorTenant, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_Delete")
                    .WithSqlParam(nameof(OperatorTenant.OperatorID), DbType.Int32, operatorTenant.OperatorID)
                    .WithSqlParam(nameof(OperatorTenant.TenantID), DbType.Int32, operatorTenant.TenantID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug($"OperatorTenants_Delete @TenantID={operatorTenant.TenantID}, @OperatorID={operatorTenant.OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads operator-tenant rows. OperatorID is optional, and a null value is passed to
        /// WithSqlParam unchanged.
        /// </summary>
        public IList<OperatorTenant> OperatorTenants_GetList(int? OperatorID = null)
        {
            // Kept outside the reader callback because the callback can only hand back its list by
            // assigning this variable.
            IList<OperatorTenant> result = null;
            IUltraDbCommand command = null;
            try
            {
                // The value is returned from inside try, yet finally still runs and disposes the
                // command after the delegate completes.
                return this.ExecuteCode(() =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_GetList")
                        .WithSqlParam(nameof(OperatorID), DbType.Int32, OperatorID);

                    // SingleResult asks the provider for only the first result set. ReadToList
                    // maps that set's rows to OperatorTenant objects.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<OperatorTenant>();
                    }, CommandBehavior.SingleResult);
                    // Logs the full list serialized as JSON. When result is null, the
                    // null-conditional call leaves that part of the message empty.
                    this.logger.LogDebug($"OperatorTenants_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Callers never receive null. If the callback did not run or produced null,
                    // they get a new empty list.
                    return result ?? new List<OperatorTenant>();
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

        /// <summary>
        /// Asynchronous form of OperatorTenants_GetList. It shares the same optional filter and the
        /// same empty-list guarantee.
        /// </summary>
        public async Task<IList<OperatorTenant>> OperatorTenants_GetListAsync(int? OperatorID = null, CancellationToken ct = default)
        {
            IList<OperatorTenant> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    command = command ?? this.LoadStoredProc("OperatorTenants_GetList")
                        .WithSqlParam(nameof(OperatorID), DbType.Int32, OperatorID);

                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        // The token reaches the row reader as well, so a long read can be
                        // cancelled between rows.
                        result = await h.ReadToListAsync<OperatorTenant>(ct).ConfigureAwait(false);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    this.logger.LogDebug($"OperatorTenants_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Has the same null guard as the synchronous version, so the awaited task
                    // always completes with a list.
                    return result ?? new List<OperatorTenant>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Runs after the awaited result is produced and releases the command before the
                // task returned to the caller completes.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
