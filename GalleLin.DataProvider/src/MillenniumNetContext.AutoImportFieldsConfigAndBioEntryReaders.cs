/*
 * Gives the context synchronous and asynchronous access to stored procedures that list, add and
 * delete auto-import field configuration rows and delete bio entry readers by ID. Most methods
 * share one pattern: a command variable declared before the try block is built and run inside a
 * delegate handed to ExecutionExceptionHelper, the outcome is logged at debug level, any exception
 * is rethrown as whatever ParseException returns, and the finally block disposes the command. The
 * procedure name comes from nameof on the sync method, so each async variant calls the same
 * procedure as its sync twin. No command outlives the call that created it.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.Models;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Reads every row the procedure returns into AutoImportFieldsConfig objects and hands back
        /// a non-null list.
        /// </summary>
        public IList<AutoImportFieldsConfig> AutoImportFieldsConfig_GetList()
        {
            // Assigned inside the reader callback and read afterwards by the enclosing delegate,
            // so it has to live outside both lambdas.
            IList<AutoImportFieldsConfig> result = null;
            // Declared outside the try so the catch and finally blocks can reach it; if the
            // failure happens before LoadStoredProc returns, it is still null when passed to
            // ParseException and the finally skips disposal.
            IUltraDbCommand? command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // With ??=, if this delegate runs more than once, the command built on the
                    // first run is reused rather than loaded again, and the single dispose in
                    // finally covers it.
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_GetList));

                    // SingleResult tells the provider that only the first result set is consumed,
                    // matching the one ReadToList call in the callback.
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<AutoImportFieldsConfig>();
                    }, System.Data.CommandBehavior.SingleResult);

                    // The null-conditional means a null result logs only the method name, with no
                    // JSON after the newline.
                    logger.LogDebug(nameof(this.AutoImportFieldsConfig_GetList) + Environment.NewLine + result?.ToJson());

                    // If the callback never assigned a list, callers get an empty list instead of
                    // null.
                    return result ?? new List<AutoImportFieldsConfig>();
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
        /// Async twin of AutoImportFieldsConfig_GetList; the token goes both to the helper and to
        /// the stored procedure call.
        /// </summary>
        public async Task<IList<AutoImportFieldsConfig>> AutoImportFieldsConfig_GetListAsync(CancellationToken ct = default)
        {
            IList<AutoImportFieldsConfig> result = null;
            IUltraDbCommand? command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // nameof names the sync method, so the procedure called is the same one the
                    // sync version uses.
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_GetList));

                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<AutoImportFieldsConfig>();
                    }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug(nameof(this.AutoImportFieldsConfig_GetList) + Environment.NewLine + result?.ToJson());

                    return result ?? new List<AutoImportFieldsConfig>();
                }, ct).ConfigureAwait(false);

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
        /// Inserts one configuration row by passing each property of config as a named procedure
        /// parameter.
        /// </summary>
        public void AutoImportFieldsConfig_Add(AutoImportFieldsConfig config)
        {
            IUltraDbCommand? command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Parameter names must match the procedure's declared parameters; Card is sent
                    // as DbType.Byte, an unsigned 0 to 255 value, and both name strings are
                    // declared with size 150.
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_Add))
                        .WithSqlParam("Card", System.Data.DbType.Byte, config.Card)
                        .WithSqlParam("SystemColumnID", System.Data.DbType.Int32, config.SystemColumnID)
                        .WithSqlParam("SystemColumnName", System.Data.DbType.String, config.SystemColumnName, (p) => p.Size = 150)
                        .WithSqlParam("UserColumnID", System.Data.DbType.Int32, config.UserColumnID)
                        .WithSqlParam("UserColumnName", System.Data.DbType.String, config.UserColumnName, (p) => p.Size = 150);

                    command.ExecuteNonQuery();
                    // Logged only after ExecuteNonQuery returns, so a failed insert leaves no
                    // entry here and is reported through ParseException instead.
                    logger.LogDebug("AutoImportFieldsConfig_Add " + config.ToJson());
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
        /// Async twin of AutoImportFieldsConfig_Add, sending the same five parameters to the same
        /// procedure.
        /// </summary>
        public async Task AutoImportFieldsConfig_AddAsync(AutoImportFieldsConfig config, CancellationToken ct = default)
        {
            IUltraDbCommand? command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The parameter list must be kept identical to the sync version, because both
                    // call the one procedure named by nameof of the sync method.
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_Add))
                        .WithSqlParam("Card", System.Data.DbType.Byte, config.Card)
                        .WithSqlParam("SystemColumnID", System.Data.DbType.Int32, config.SystemColumnID)
                        .WithSqlParam("SystemColumnName", System.Data.DbType.String, config.SystemColumnName, (p) => p.Size = 150)
                        .WithSqlParam("UserColumnID", System.Data.DbType.Int32, config.UserColumnID)
                        .WithSqlParam("UserColumnName", System.Data.DbType.String, config.UserColumnName, (p) => p.Size = 150);

                    await command.ExecuteNonQueryAsync().ConfigureAwait(false);
                    logger.LogDebug("AutoImportFieldsConfig_Add " + config.ToJson());
                }, ct).ConfigureAwait(false);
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
        /// Takes no arguments, so which rows are removed is decided entirely inside the stored
        /// procedure.
        /// </summary>
        public void AutoImportFieldsConfig_Delete()
        {
            IUltraDbCommand? command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_Delete));
                    command.ExecuteNonQuery();
                    logger.LogDebug(nameof(this.AutoImportFieldsConfig_Delete));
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
        /// Async twin of AutoImportFieldsConfig_Delete; the token is passed to
        /// ExecutionExceptionHelper.
        /// </summary>
        public async Task AutoImportFieldsConfig_DeleteAsync(CancellationToken ct = default)
        {
            IUltraDbCommand? command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc(nameof(this.AutoImportFieldsConfig_Delete));
                    await command.ExecuteNonQueryAsync().ConfigureAwait(false);
                    logger.LogDebug(nameof(this.AutoImportFieldsConfig_Delete));
                }, ct).ConfigureAwait(false);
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
        public BioEntryReader BioEntryReaders_Add(BioEntryReader reader)
        {
            IUltraDbCommand? command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    logger.LogDebug($"BioEntryReaders_Add Command: ");
                    return reader;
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
        public async Task<BioEntryReader> BioEntryReaders_AddAsync(BioEntryReader reader, CancellationToken ct = default)
        {
            IUltraDbCommand? command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
                {
                    logger.LogDebug($"BioEntryReaders_Add Command: ");
                    return Task.FromResult(reader);
                }, ct)
                .ConfigureAwait(false);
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
        /// Deletes the bio entry reader whose ID is given, through the procedure named after this
        /// method.
        /// </summary>
        public void BioEntryReaders_Delete(int ID)
        {
            IUltraDbCommand? command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The single parameter is sent as Int32 under the name ID, matching the method
                    // argument.
                    command ??= this.LoadStoredProc(nameof(this.BioEntryReaders_Delete))
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    // Logs the ID in the form @ID=5 for an ID of 5, so debug output shows which
                    // row was targeted.
                    logger.LogDebug($"{nameof(this.BioEntryReaders_Delete)} @ID={ID}");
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
        /// Async twin of BioEntryReaders_Delete; the token reaches both the helper and the query
        /// execution.
        /// </summary>
        public async Task BioEntryReaders_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc(nameof(this.BioEntryReaders_Delete))
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"{nameof(this.BioEntryReaders_Delete)} @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // DisposeAsync is awaited only when the command was created; a failure before
                // LoadStoredProc leaves it null and nothing is disposed.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
