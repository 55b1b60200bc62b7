/*
 * Database access for door records that runs stored procedures through the shared context, one
 * procedure per operation: add, delete, list, list for access levels and update. Every method
 * builds a command with LoadStoredProc and typed parameters inside a delegate passed to
 * ExecuteCode or ExecuteCodeAsync, runs it, then logs it. The command variable is declared before
 * the try block so the catch can hand it, possibly still null, to
 * ExecutionExceptionHelper.ParseException and the finally can dispose it. Every operation except
 * update has a synchronous and an asynchronous form that share the same procedure name and
 * parameters.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext,
                                                IMillenniumNet
    {
        #region Saltos Doors

        /// <summary>
        /// Inserts a door through the SaltoDoors_Add procedure and returns the row it reads back,
        /// mapped to a SaltoDoor, rather than the object passed in. Every field except ID is sent.
        /// </summary>
        public SaltoDoor SaltoDoors_Add(SaltoDoor door)
        {
            // This is held outside the try so that catch and finally still see it. It stays null
            // if the failure happens before LoadStoredProc returns.
            IUltraDbCommand? command = null;
            try
            {
                // The result of the delegate passes straight through ExecuteCode as this method's
                // return value.
                return this.ExecuteCode(() =>
                            {
                                // Unlike the other methods, this assigns with = rather than ??=,
                                // so each run of the delegate builds a new command.
                                command = this.LoadStoredProc("SaltoDoors_Add")
                                              .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                                              .WithSqlParam("HardwareDoorID", DbType.String, door.HardwareDoorID)
                                              .WithSqlParam("Description", DbType.String, door.Description)
                                              .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                                              .WithSqlParam("HardwareID", DbType.String, door.HardwareID);
                                // The ! only silences the nullable warning. No null check follows,
                                // so whatever the helper returns reaches the caller.
                                var res = command.ExecuteStoredProcAsObject<SaltoDoor>()!;
                                // Adds and updates log the command text at Information level.
                                // Deletes and list reads log at Debug instead.
                                logger.LogInformation(command.ToString()!);
                                return res;
                            });
            }
            catch (Exception e)
            {
                // ParseException receives the command, which may be null, along with the original
                // exception and the logger. The exception it returns is thrown in place of the
                // caught one.
                var ex = ExecutionExceptionHelper.ParseException(command, e, logger);
                throw ex;
            }
            finally
            {
                // Disposal runs whether the call succeeded or threw. The null check covers a
                // failure before the command existed.
                command?.Dispose();
            }
        }
        /// <summary>
        /// This is the asynchronous form of SaltoDoors_Add. The token is passed both to
        /// ExecuteCodeAsync and to the read itself.
        /// </summary>
        public async Task<SaltoDoor> SaltoDoors_AddAsync(SaltoDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                // ConfigureAwait(false) on every await keeps continuations off the caller's
                // synchronisation context.
                return await this.ExecuteCodeAsync(async () =>
                                                    {
                                                        command = this.LoadStoredProc("SaltoDoors_Add")
                                                                    .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                                                                    .WithSqlParam("HardwareDoorID", DbType.String, door.HardwareDoorID)
                                                                    .WithSqlParam("Description", DbType.String, door.Description)
                                                                    .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                                                                    .WithSqlParam("HardwareID", DbType.String, door.HardwareID);
                                                        // The ! on the return below plays the same role as
                                                        // in the synchronous version: the awaited value is
                                                        // handed back without a null check.
                                                        var res = await command.ExecuteStoredProcAsObjectAsync<SaltoDoor>(ct).ConfigureAwait(false);
                                                        logger.LogInformation(command.ToString()!);
                                                        return res!;
                                                    }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The exception is parsed and thrown in one step. This behaves the same as the
                // two-line form in the synchronous methods.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The asynchronous version disposes with DisposeAsync, so cleanup is awaited
                // instead of blocking.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Deletes the door with the given ID. Nothing is returned, so a caller cannot tell from
        /// this method whether a row matched.
        /// </summary>
        public void SaltoDoors_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // ??= builds the command only once. If the delegate ran again, the existing
                    // command would be reused, so no second, undisposed command would replace it.
                    command ??= this.LoadStoredProc("SaltoDoors_Delete")
                                    .WithSqlParam("ID", DbType.Int32, ID);

                    command.ExecuteNonQuery();
                    
                    // Only the ID is logged here, not the command text, because the single
                    // parameter already identifies the call.
                    logger.LogDebug($"SaltoDoors_Delete @ID={ID}");
                });
            }
            catch (Exception e)
            {
                var ex = ExecutionExceptionHelper.ParseException(command, e, logger);
                throw ex;
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// This is the asynchronous twin of SaltoDoors_Delete, with the same procedure, parameter
        /// and logging.
        /// </summary>
        public async Task SaltoDoors_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                                                        {
                                                            command ??= this.LoadStoredProc("SaltoDoors_Delete")
                                                                    .WithSqlParam("ID", DbType.Int32, ID);

                                                            // The token also reaches the command itself, so
                                                            // cancellation can stop the running statement and
                                                            // not only the wrapper.
                                                            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                                                            logger.LogDebug($"SaltoDoors_Delete @ID={ID}");
                                                        }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Reads doors from SaltoDoors_GetList. Each argument defaults to null and is sent as is,
        /// so what a null means is decided by the procedure.
        /// </summary>
        public IList<SaltoDoor> SaltoDoors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null)
        {
            // The result lives outside the delegate because the reader callback fills it by side
            // effect rather than returning it.
            IList<SaltoDoor>? result = null; IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("SaltoDoors_GetList")
                                    .WithSqlParam("ID", DbType.Int32, ID)
                                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID);

                    // CommandBehavior.SingleResult asks the provider for just the first result
                    // set. The callback maps its rows with ReadToList.
                    command.ExecuteStoredProc((handler) => result = handler.ReadToList<SaltoDoor>(), CommandBehavior.SingleResult);

                    // The full result is serialised to JSON in the debug message, so this log line
                    // grows with the number of rows.
                    logger.LogDebug($"SaltoDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                    // If the callback never ran, result is still null, and the caller gets an
                    // empty list instead. The method therefore never returns null on success.
                    return result ?? new List<SaltoDoor>();
                });
            }
            catch (Exception e)
            {
                var ex = ExecutionExceptionHelper.ParseException(command, e, logger);
                throw ex;
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// This is the asynchronous form of SaltoDoors_GetList, with the same three parameters plus
        /// a cancellation token.
        /// </summary>
        public async Task<IList<SaltoDoor>> SaltoDoors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
        {
            IList<SaltoDoor>? result = null; IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("SaltoDoors_GetList")
                                    .WithSqlParam("ID", DbType.Int32, ID)
                                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID);

                    // The callback assigns result before the awaited call completes, so it is
                    // already set when the log line below reads it.
                    await command.ExecuteStoredProcAsync((handler) => result = handler.ReadToList<SaltoDoor>(), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"SaltoDoors_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                    // The same null-to-empty fallback as the synchronous list keeps callers free
                    // of null checks.
                    return result ?? new List<SaltoDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Reads rows from SaltoDoors_GetListForAccessLevel, mapped to ObjectForAccessLevel rather
        /// than SaltoDoor. Both arguments are optional and are passed through unchanged.
        /// </summary>
        public IList<ObjectForAccessLevel> SaltoDoors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null)
        {
            IList<ObjectForAccessLevel>? result = null; IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("SaltoDoors_GetListForAccessLevel")
                                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                    .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);

                    // Only the first result set is read. Any further sets the procedure returns
                    // are ignored.
                    command.ExecuteStoredProc((handler) => result = handler.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult);

                    logger.LogDebug($"SaltoDoors_GetList @OperatorID={OperatorID}, @AltTenant={AltTenantID}{Environment.NewLine}{result?.ToJson()}");

                    // A null result becomes an empty list, as in the other list reads.
                    return result ?? new List<ObjectForAccessLevel>();
                });
            }
            catch (Exception e)
            {
                var ex = ExecutionExceptionHelper.ParseException(command, e, logger);
                throw ex;
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// This is the asynchronous form of the access-level list. It uses the same procedure and
        /// mapping, and passes the token through to the command.
        /// </summary>
        public async Task<IList<ObjectForAccessLevel>> SaltoDoors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, CancellationToken ct = default)
        {
            IList<ObjectForAccessLevel>? result = null; IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("SaltoDoors_GetListForAccessLevel")
                                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                    .WithSqlParam("AltTenantID", DbType.Int32, AltTenantID);

                    // The token flows into ExecuteStoredProcAsync so that a cancelled request ends
                    // the database call.
                    await command.ExecuteStoredProcAsync((handler) => result = handler.ReadToList<ObjectForAccessLevel>(), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"SaltoDoors_GetList @OperatorID={OperatorID}, @AltTenant={AltTenantID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Sends every field of the door, including ID, to SaltoDoors_Update. Which row changes
        /// depends on how the procedure uses that ID.
        /// </summary>
        public void SaltoDoors_Update(SaltoDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                                {
                                    // Six parameters are sent here, one more than in
                                    // SaltoDoors_Add, because ID is included. Their names must
                                    // match the procedure's parameters.
                                    command ??= this.LoadStoredProc("SaltoDoors_Update")
                                                    .WithSqlParam("ID", DbType.Int32, door.ID)
                                                    .WithSqlParam("TenantID", DbType.Int32, door.TenantID)
                                                    .WithSqlParam("HardwareDoorID", DbType.String, door.HardwareDoorID)
                                                    .WithSqlParam("Description", DbType.String, door.Description)
                                                    .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                                                    .WithSqlParam("HardwareID", DbType.String, door.HardwareID);
                                    // The update returns nothing to the caller, and no
                                    // affected-row count is checked.
                                    command.ExecuteNonQuery();
                                    logger.LogInformation(command.ToString()!);
                                });
            }
            catch (Exception e)
            {
                var ex = ExecutionExceptionHelper.ParseException(command, e, logger);
                throw ex;
            }
            finally
            {
                command?.Dispose();
            }
        }
        #endregion
    }
}
