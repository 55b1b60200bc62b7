/*
 * Wraps the alarm acknowledgement message stored procedures (add, check-delete, delete, list,
 * update) in synchronous and asynchronous methods on the context. Each method builds its command
 * inside a delegate passed to ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, runs it,
 * logs the outcome at debug level and returns. The command variable lives outside the try block so
 * the catch can hand it to ExecutionExceptionHelper.ParseException and the finally can dispose it.
 * Because the command is assigned with ??=, a second run of the delegate by the helper reuses the
 * command built on the first run rather than building another.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Inserts the message through AlarmAckMessages_Add, writes the returned scalar into its
        /// ID, and returns the same instance it was given rather than a copy.
        /// </summary>
        public async Task<AlarmAckMessage> AlarmAckMessages_AddAsync(AlarmAckMessage alarmAckMessage, CancellationToken ct = default)
        {
            // Declared before the try so the catch and finally can reach it; it stays null if the
            // failure happens before the command is built.
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Name and Message get explicit sizes of 150 and 500; Update declares the same
                    // sizes, so a change here should be made in both places.
                    command ??= this.LoadStoredProc("AlarmAckMessages_Add")
                        .WithSqlParam("Name", DbType.String, alarmAckMessage.Name, p => p.Size = 150)
                        .WithSqlParam("Message", DbType.String, alarmAckMessage.Message, p => p.Size = 500)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmAckMessage.IsAlarm);

                    // The scalar is unboxed straight to int, so a null or non-int result throws
                    // here and goes through the catch below.
                    alarmAckMessage.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"AlarmAckMessages_Add {alarmAckMessage.ToJson()}");

                    return alarmAckMessage;

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException returns the exception to rethrow, given the command (possibly
                // null) and the original error, and the method throws that result instead of the
                // original.
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // Disposed asynchronously only if it was created, after both success and failure.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs AlarmAckMessages_CheckDelete for one ID and returns the first column of every row
        /// as a string, or an empty list when there are no rows.
        /// </summary>
        public IList<string> AlarmAckMessages_CheckDelete(int ID)
        {
            var result = new List<string>();
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The procedure parameter takes its name from nameof(ID), so renaming the
                    // method argument also renames the parameter sent to the database.
                    command ??= this.LoadStoredProc("AlarmAckMessages_CheckDelete")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    // The callback reads the only expected result set row by row; a database null
                    // in the first column would fail the string cast.
                    command.ExecuteStoredProc((h) =>
                    {
                        while (h.Reader.Read())
                            result.Add((string)h.Reader[0]);

                    }, CommandBehavior.SingleResult);


                    logger.LogDebug($"AlarmAckMessages_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;


                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async counterpart of AlarmAckMessages_CheckDelete with the same parameter, result shape
        /// and empty-list behaviour, observing ct for both execution and the helper call.
        /// </summary>
        public async Task<IList<string>> AlarmAckMessages_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            var result = new List<string>();
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_CheckDelete")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        while (h.Reader.Read())
                            result.Add((string)h.Reader[0]);

                    }, ct, CommandBehavior.SingleResult).ConfigureAwait(false);

                    logger.LogDebug($"AlarmAckMessages_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                    return result;

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Calls AlarmAckMessages_Delete for the given ID without reading any result or
        /// affected-row count.
        /// </summary>
        public void AlarmAckMessages_Delete(int ID)
        {
            IUltraDbCommand? command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_Delete")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    // The returned row count is discarded, so an ID that matches nothing still
                    // completes without error from this method.
                    command.ExecuteNonQuery();

                    logger.LogDebug($"AlarmAckMessages_Delete @ID={ID}");
                });


            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async counterpart of AlarmAckMessages_Delete; ct is passed both to the helper and to the
        /// query execution.
        /// </summary>
        public async Task AlarmAckMessages_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;

            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_Delete")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"AlarmAckMessages_Delete @ID={ID}");

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Calls AlarmAckMessages_GetList with the optional ID, passed as-is including null, and
        /// maps the single result set to AlarmAckMessage objects.
        /// </summary>
        public IList<AlarmAckMessage> AlarmAckMessages_GetList(int? ID = null)
        {
            IList<AlarmAckMessage>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_GetList")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    command.ExecuteStoredProc((h) =>
                    {
                        // ReadToList does the row-to-object mapping; result is captured from the
                        // outer scope so it is visible after the callback returns.
                        result = h.ReadToList<AlarmAckMessage>();
                    }, CommandBehavior.SingleResult);


                    logger.LogDebug($"AlarmAckMessages_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // Falls back to a new empty list when the callback never assigned result, so
                    // callers get an empty list rather than null.
                    return result ?? new List<AlarmAckMessage>();

                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async counterpart of AlarmAckMessages_GetList with the same null handling and empty-list
        /// fallback.
        /// </summary>
        public async Task<IList<AlarmAckMessage>> AlarmAckMessages_GetListAsync(int? ID = null, CancellationToken ct = default)
        {
            IList<AlarmAckMessage>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_GetList")
                        .WithSqlParam(nameof(ID), DbType.Int32, ID);

                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<AlarmAckMessage>();
                    }, ct, CommandBehavior.SingleResult).ConfigureAwait(false);

                    logger.LogDebug($"AlarmAckMessages_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<AlarmAckMessage>();

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Sends every field, including ID, to AlarmAckMessages_Update and returns nothing; the
        /// model is not changed.
        /// </summary>
        public void AlarmAckMessages_Update(AlarmAckMessage alarmAckMessage)
        {
            IUltraDbCommand? command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AlarmAckMessages_Update")
                        .WithSqlParam("ID", DbType.Int32, alarmAckMessage.ID)
                        .WithSqlParam("Name", DbType.String, alarmAckMessage.Name, p => p.Size = 150)
                        .WithSqlParam("Message", DbType.String, alarmAckMessage.Message, p => p.Size = 500)
                        .WithSqlParam("IsAlarm", DbType.Boolean, alarmAckMessage.IsAlarm);

                    // The affected-row count is not checked, so an update for an ID that does not
                    // exist is not reported here.
                    command.ExecuteNonQuery();

                    logger.LogDebug("AlarmAckMessages_Update " + alarmAckMessage.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // Disposed synchronously when it was created, whether the update succeeded or
                // threw.
                command?.Dispose();
            }
        }
    }
}
