/*
 * Wraps the hot-command stored procedures (delete, list, update and name check) as methods on the
 * context, the latter three in both a sync and an async form. Each method builds an
 * IUltraDbCommand from the procedure name and typed parameters inside a delegate run by
 * ExecutionExceptionHelper, then returns, logs or discards the outcome. The command variable is
 * declared outside try so the catch can hand it to ParseException and the finally can dispose it,
 * on success and on failure alike.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IHotCommands
    {
        /// <summary>
        /// Removes the hot command with the given ID through HotCommands_Delete and returns
        /// nothing; the debug line is written only after the procedure ran without throwing.
        /// </summary>
        public async Task HotCommands_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= builds the command only on the first run of the delegate; if
                    // ExecuteCodeAsync runs it again, the same command and parameters are reused,
                    // so the finally still disposes the only command created.
                    command ??= this.LoadStoredProc("HotCommands_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"HotCommands_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Whatever ParseException returns is thrown; command can still be null here when
                // the failure happened before LoadStoredProc returned.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null check covers failures before the command existed.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads hot commands filtered by the optional ID and OperatorID; a null argument is passed
        /// on to the procedure, so what a null filter matches is decided by HotCommands_GetList
        /// itself.
        /// </summary>
        public IList<HotCommand> HotCommands_GetList(int? ID = null, int? OperatorID = null)
        {
            // Set by the reader callback below; it stays null if the callback never assigns it.
            IList<HotCommand> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The callback receives the reader and fills result from it with ReadToList.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<HotCommand>();
                    });
                    // Logs the parameters and the list as JSON; the ?. leaves the JSON part empty
                    // when result is null.
                    logger.LogDebug($"HotCommands_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers never get null: an unset result becomes an empty list.
                    return result ?? new List<HotCommand>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async twin of HotCommands_GetList with the same parameters and the same empty-list
        /// fallback, but without the debug log of the result.
        /// </summary>
        public async Task<IList<HotCommand>> HotCommands_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<HotCommand> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<HotCommand>();
                    });
                    return result ?? new List<HotCommand>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends every field of hotCommand to HotCommands_Update, with the row identified by
        /// hotCommand.ID, added last; a null hotCommand fails on the first property read while the
        /// command is built.
        /// </summary>
        public void HotCommands_Update(HotCommand hotCommand)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_Update").WithSqlParam("OperatorID", DbType.Int32, hotCommand.OperatorID)
                    .WithSqlParam("HotCommandName", DbType.String, hotCommand.HotCommandName, p => p.Size = 2000)
                    .WithSqlParam("UtilityType", DbType.Int32, hotCommand.UtilityType)
                    .WithSqlParam("RelayID", DbType.Int32, hotCommand.RelayID)
                    .WithSqlParam("FloorID", DbType.Int32, hotCommand.FloorID)
                    .WithSqlParam("FloorMapID", DbType.Int32, hotCommand.FloorMapID)
                    .WithSqlParam("VerificationDoorID", DbType.Int32, hotCommand.VerificationDoorID)
                    .WithSqlParam("ImageVerificationMode", DbType.Int32, hotCommand.ImageVerificationMode)
                    .WithSqlParam("ID", DbType.Int32, hotCommand.ID);

                    command.ExecuteStoredProc();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of HotCommands_Update, building the same nine parameters in the same order.
        /// </summary>
        public async Task HotCommands_UpdateAsync(HotCommand hotCommand, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_Update").WithSqlParam("OperatorID", DbType.Int32, hotCommand.OperatorID)
                    .WithSqlParam("HotCommandName", DbType.String, hotCommand.HotCommandName, p => p.Size = 2000)
                    .WithSqlParam("UtilityType", DbType.Int32, hotCommand.UtilityType)
                    .WithSqlParam("RelayID", DbType.Int32, hotCommand.RelayID)
                    .WithSqlParam("FloorID", DbType.Int32, hotCommand.FloorID)
                    .WithSqlParam("FloorMapID", DbType.Int32, hotCommand.FloorMapID)
                    .WithSqlParam("VerificationDoorID", DbType.Int32, hotCommand.VerificationDoorID)
                    .WithSqlParam("ImageVerificationMode", DbType.Int32, hotCommand.ImageVerificationMode)
                    .WithSqlParam("ID", DbType.Int32, hotCommand.ID);

                    await command.ExecuteStoredProcAsync();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Asks HotCommands_ValidateName about Name, optionally with ID; the answer is true only
        /// when the scalar converts to exactly 1.
        /// </summary>
        public bool HotCommands_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // Convert.ToInt32 turns a null scalar into 0, so no result row yields false;
                    // for example 1 gives true, while 0 or 2 give false. A DBNull result makes the
                    // conversion throw instead.
                    var validate = Convert.ToInt32(command.ExecuteScalar()) == 1;
                    logger.LogDebug($"HotCommands_ValidateName @Name={Name} @ID={ID} {validate}");
                    return validate;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of HotCommands_ValidateName, with the same scalar-to-bool conversion and the
        /// same log line.
        /// </summary>
        public async Task<bool> HotCommands_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HotCommands_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    bool validate = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                    logger.LogDebug($"HotCommands_ValidateName @Name={Name} @ID={ID} {validate}");
                    return validate;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

    }
}
