/*
 * Stored-procedure data access for operator levels and their mobile rights, on the shared EF Core
 * context. Each method builds an IUltraDbCommand with LoadStoredProc and WithSqlParam, and runs it
 * inside ExecuteCode or ExecuteCodeAsync. It logs the parameters and result at debug level, then
 * returns mapped rows, the new ID or nothing. The command is declared outside the delegate so that
 * the catch block can pass it to ExecutionExceptionHelper.ParseException and the finally block can
 * dispose it. Every synchronous method has an async twin that calls the same procedure with the
 * same parameters.
 */
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, Interfaces.MillenniumNet.IOperatorLevelRights, Interfaces.MillenniumNet.IOperatorLevels
    {
        /// <summary>
        /// Reads the single result set of OperatorLevelRights_GetList_Mobile for one operator and
        /// maps each row with the explicit MapOperatorLevelRightMobile mapper. Unlike
        /// OperatorLevels_GetList, whatever ReadToList returns is passed back as is, with no
        /// substitution of an empty list.
        /// </summary>
        public async Task<IList<OperatorLevelRightMobile>> OperatorLevelRights_GetList_MobileAsync(int OperatorID, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The command is built only while still null, so if the execution wrapper
                    // invokes the delegate again, the existing command and its parameter are
                    // reused rather than a second one being left undisposed.
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevelRights_GetList_Mobile")
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);

                    IList<OperatorLevelRightMobile> result = null;

                    // SingleResult tells the provider that only the first result set is wanted,
                    // which is all ReadToList consumes.
                    var d = await command.ExecuteReaderAsync(System.Data.CommandBehavior.SingleResult, cancellationToken: ct).ConfigureAwait(false);
                    using (var reader = d.GetSprocResults())
                    {
                        result = reader.ReadToList<OperatorLevelRightMobile>(DataReaderExtensions.MapOperatorLevelRightMobile);
                    }

                    // The null-conditional ToJson keeps the log line from throwing when no list
                    // came back.
                    logger.LogDebug($"OperatorLevelRights_GetList_Mobile @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The helper's returned exception is what gets thrown. If LoadStoredProc itself
                // failed, command is still null when it reaches the helper.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null check covers a failure before the command was assigned, so disposal
                // runs only for a command that was actually created.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Inserts a level from its Name and Description and writes the procedure's scalar result
        /// into level.ID. It returns the same instance it was given, so the caller's object is
        /// updated in place.
        /// </summary>
        public OperatorLevel OperatorLevels_Add(OperatorLevel level)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // Both string parameters are sized at 150, so the declared parameter length is
                    // fixed regardless of how long the values are.
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_Add")
                        .WithSqlParam("Name", System.Data.DbType.String, level.Name, p => p.Size = 150)
                        .WithSqlParam("Description",System.Data.DbType.String, level.Description, p => p.Size = 150);

                    // The unboxing cast requires the scalar to be a boxed int. A null or
                    // differently typed result throws here, and the exception goes through
                    // ParseException.
                    level.ID = (int)command.ExecuteScalar();
                    logger.LogDebug($"OperatorLevels_Add {level.ToJson()}");
                    return level;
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
        /// Async twin of OperatorLevels_Add. The token reaches both the wrapper and
        /// ExecuteScalarAsync.
        /// </summary>
        public async Task<OperatorLevel> OperatorLevels_AddAsync(OperatorLevel level, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_Add")
                        .WithSqlParam("Name", System.Data.DbType.String, level.Name, p => p.Size = 150)
                        .WithSqlParam("Description",System.Data.DbType.String, level.Description, p => p.Size = 150);

                    level.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"OperatorLevels_Add {level.ToJson()}");
                    return level;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Calls OperatorLevels_CheckDelete for one ID and returns the first column of every row as
        /// a string. When the procedure yields no rows, the caller gets an empty list rather than
        /// null.
        /// </summary>
        public IList<string> OperatorLevels_CheckDelete(int ID)
        {
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_CheckDelete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    // The callback drains the reader row by row. A DBNull in column 0 fails the
                    // string cast and surfaces through the catch block.
                    command.ExecuteStoredProc((handler) =>
                    {
                        while (handler.Reader.Read())
                        {
                            result.Add((string)handler.Reader[0]);
                        }
                    }, System.Data.CommandBehavior.SingleResult);

                    logger.LogDebug($"OperatorLevels_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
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

        /// <summary>
        /// Async twin of OperatorLevels_CheckDelete. Rows are collected into the list created
        /// before the wrapper runs, and that same list is returned.
        /// </summary>
        public async Task<IList<string>> OperatorLevels_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
        {
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_CheckDelete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    // The row loop inside the callback stays synchronous; only the command
                    // execution is awaited.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        while (handler.Reader.Read())
                        {
                            result.Add((string)handler.Reader[0]);
                        }
                    }, System.Data.CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"OperatorLevels_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs OperatorLevels_Delete with no return value. The affected-row count from
        /// ExecuteNonQuery is discarded, so a nonexistent ID is not reported here.
        /// </summary>
        public void OperatorLevels_Delete(int ID)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"OperatorLevels_Delete @ID={ID}");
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
        /// Async twin of OperatorLevels_Delete. The token flows to both the wrapper and
        /// ExecuteNonQueryAsync.
        /// </summary>
        public async Task OperatorLevels_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"OperatorLevels_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// ID is optional, and a null ID is still sent as the ID parameter. Rows are read with
        /// ReadToList's default mapping, unlike the mobile list's explicit mapper.
        /// </summary>
        public IList<OperatorLevel> OperatorLevels_GetList(int? ID = default(int?))
        {
            IList<OperatorLevel> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    command.ExecuteStoredProc((handler) =>
                    {
                        // result is assigned inside the handler callback, so it stays null if the
                        // callback never sets it; the coalescing return below handles that case.
                        result = handler.ReadToList<OperatorLevel>();
                    }, System.Data.CommandBehavior.SingleResult);

                    logger.LogDebug($"OperatorLevels_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers always receive a list, empty when nothing was read.
                    return result ?? new List<OperatorLevel>();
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
        /// Async twin of OperatorLevels_GetList. Here ExecuteCodeAsync is called without the token,
        /// so ct reaches only ExecuteReaderAsync.
        /// </summary>
        public async Task<IList<OperatorLevel>> OperatorLevels_GetListAsync(int? ID = default(int?), CancellationToken ct = default(CancellationToken))
        {
            IList<OperatorLevel> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this
                        .LoadStoredProc("OperatorLevels_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);

                    var d = await command.ExecuteReaderAsync(System.Data.CommandBehavior.SingleResult, cancellationToken: ct).ConfigureAwait(false);
                    // GetSprocResults wraps the reader so the using block closes it before logging
                    // and returning.
                    using (var reader = d.GetSprocResults())
                    {
                        result = reader.ReadToList<OperatorLevel>();
                    }

                    logger.LogDebug($"OperatorLevels_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // Same null-to-empty rule as the synchronous version.
                    return result ?? new List<OperatorLevel>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
