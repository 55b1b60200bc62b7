/*
 * Exposes stored procedures for Assa Abloy controller maps and controllers as methods on the
 * context, mostly in sync and async pairs. Each method builds its command inside a closure passed
 * to ExecuteCode or ExecuteCodeAsync, runs it, logs at debug level and disposes it in a finally
 * block. Any exception is passed, together with the command, to
 * ExecutionExceptionHelper.ParseException, and the exception it returns is thrown in its place.
 * The procedure name comes from nameof of the synchronous method, so both methods of a pair call
 * the same procedure. Each parameter name comes from nameof of the matching argument or property.
 */
using Microsoft.EntityFrameworkCore;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        public void AssaAbloyControllerMap_Delete(int ID)
        {
            // Declared outside the try so that catch and finally can see it; it stays null if the
            // failure happens before LoadStoredProc returns, so ParseException and the disposal
            // must both handle a null command.
            IUltraDbCommand? command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    // The ??= means that if the closure runs more than once, the command built on
                    // the first run is reused rather than rebuilt, and only that one instance is
                    // disposed in finally.
                    command ??= this
                            .LoadStoredProc(nameof(this.AssaAbloyControllerMap_Delete))
                            .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyControllerMap_Delete @ID={ID}");
                });
            }
            catch (Exception ex)
            {
                // Callers see the exception returned by the helper, not the raw one caught here.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Calls the same delete procedure as the synchronous version; ct is passed both to the
        /// wrapper and to the command itself.
        /// </summary>
        public async Task AssaAbloyControllerMap_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this
                           .LoadStoredProc(nameof(this.AssaAbloyControllerMap_Delete))
                           .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID);

                    // ConfigureAwait(false) lets the rest of the method resume on any thread, so
                    // the code after it must not rely on a captured context.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(continueOnCapturedContext: false);
                    logger.LogDebug($"AssaAbloyControllerMap_Delete @ID={ID}");
                }, ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed asynchronously and awaited in finally, so this happens
                // before the method's task completes, whether it succeeds or fails.
                if (command is not null) await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
            }

        }
        /// <summary>
        /// Full is sent unchanged as a boolean procedure parameter; the method returns an empty
        /// list rather than null when nothing is read.
        /// </summary>
        public IList<AssaAbloyControllerMap> AssaAbloyControllerMap_GetList(bool Full)
        {
            IList<AssaAbloyControllerMap>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this
                                .LoadStoredProc(nameof(this.AssaAbloyControllerMap_GetList))
                                .WithSqlParam(nameof(Full), System.Data.DbType.Boolean, Full);

                    // CommandBehavior.SingleResult asks the reader for the first result set only,
                    // so ReadToList sees the rows of that set alone.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<AssaAbloyControllerMap>();
                    }, System.Data.CommandBehavior.SingleResult);

                    // The whole list is serialised to JSON for the debug log; if result is still
                    // null, the part after the newline is empty.
                    logger.LogDebug($"AssaAbloyControllerMap_GetList @Full={Full}{Environment.NewLine}{result?.ToJson()}");

                    // result stays null if the handler was never invoked, and the empty List
                    // covers that case.
                    return result ?? new List<AssaAbloyControllerMap>();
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
        public async Task<IList<AssaAbloyControllerMap>> AssaAbloyControllerMap_GetListAsync(bool Full, CancellationToken ct = default)
        {
            IList<AssaAbloyControllerMap>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this
                                 .LoadStoredProc(nameof(this.AssaAbloyControllerMap_GetList))
                                 .WithSqlParam(nameof(Full), System.Data.DbType.Boolean, Full);

                    // The handler assigns the captured result variable, which is read only after
                    // the awaited call has finished.
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<AssaAbloyControllerMap>();
                    }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(continueOnCapturedContext: false);

                    logger.LogDebug($"AssaAbloyControllerMap_GetList @Full={Full}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyControllerMap>();
                }, ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command is not null) await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
        }
        /// <summary>
        /// Sends only ID to the update procedure; no other values are passed, so whatever the
        /// procedure changes is decided on the database side.
        /// </summary>
        public void AssaAbloyControllerMap_Update(int ID)
        {
            IUltraDbCommand? command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this
                           .LoadStoredProc(nameof(this.AssaAbloyControllerMap_Update))
                           .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"AssaAbloyControllerMap_Update @ID={ID}");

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
        /// This is the asynchronous form of the update, with the same procedure name and parameter.
        /// </summary>
        public async Task AssaAbloyControllerMap_UpdateAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this
                             .LoadStoredProc(nameof(this.AssaAbloyControllerMap_Update))
                             .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(continueOnCapturedContext: false);
                    logger.LogDebug($"AssaAbloyControllerMap_Update @ID={ID}");
                }, ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command is not null) await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
        }
        /// <summary>
        /// Sends the controller's fields to the add procedure and returns the same instance passed
        /// in, with its ID set from the procedure's scalar result.
        /// </summary>
        public AssaAbloyController AssaAbloyControllers_Add(AssaAbloyController controller)
        {
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // Size limits the length of the string parameters; 39 is the length of the
                    // longest textual IPv6 address without a zone.
                    command ??= this.LoadStoredProc(nameof(this.AssaAbloyControllers_Add))
                        .WithSqlParam(nameof(controller.TenantID), System.Data.DbType.Int32, controller.TenantID)
                        .WithSqlParam(nameof(controller.Name), System.Data.DbType.String, controller.Name, h => h.Size = 150)
                        .WithSqlParam(nameof(controller.Description), System.Data.DbType.String, controller.Description, h => h.Size = 150)
                        .WithSqlParam(nameof(controller.OnLine), System.Data.DbType.Boolean, controller.OnLine)
                        .WithSqlParam(nameof(controller.IPAddress), System.Data.DbType.String, controller.IPAddress, h => h.Size = 39)
                        .WithSqlParam(nameof(controller.IPPort), System.Data.DbType.Int16, controller.IPPort)
                        .WithSqlParam(nameof(controller.PollPeriod), System.Data.DbType.Int16, controller.PollPeriod)
                        .WithSqlParam(nameof(controller.TimeZoneID), System.Data.DbType.String, controller.TimeZoneID, h => h.Size = 50)
                        .WithSqlParam(nameof(controller.UseEncryption), System.Data.DbType.Boolean, controller.UseEncryption);

                    // The scalar is unboxed straight to int, so a null or non-int result throws
                    // here, and that exception goes through ParseException like any other.
                    controller.ID = (int)command.ExecuteScalar()!;

                    // The log entry is written after ID has been assigned, so the JSON shows the
                    // new identifier.
                    logger.LogDebug($"AssaAbloyControllers_Add {controller.ToJson()}");

                    return controller;
                }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal runs even when the insert fails, provided the command was created.
                command?.Dispose();
            }
        }
    }
}
