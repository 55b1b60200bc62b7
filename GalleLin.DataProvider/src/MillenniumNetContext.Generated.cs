/*
 * Wraps stored procedures as sync and async method pairs on the Entity Framework context, one
 * section per entity. Each method declares its command outside a delegate, builds and runs it
 * inside that delegate through ExecutionExceptionHelper, and so keeps the command visible to both
 * the catch block and the finally block. On failure, the exception thrown is the one
 * ParseException builds from the command and the caught exception. The command is disposed in
 * every case, and Add methods write the returned key back into the passed object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common.Interfaces;
using GalleLin.Common;
namespace GalleLin.DataProvider
{
    using GalleLin.DataProvider;
    using GalleLin.DataProvider.Extensions;
    using GalleLin.DataProvider.Interfaces;
    using GalleLin.DataProvider.Interfaces.MillenniumNet;
    using GalleLin.DataProvider.Models;
    using GalleLin.DataProvider.Models.MillenniumNet;
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        //------------------------------------------------------
        // Start AssaAbloyDeviceMap
        //------------------------------------------------------
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_Delete'.
        /// </summary>
        public void AssaAbloyDeviceMap_Delete(AssaAbloyDeviceMap map)
        {
            // Declared outside the delegate so that catch and finally can reach it; if anything
            // throws before LoadStoredProc finishes, it stays null, ParseException receives null
            // and finally disposes nothing.
            IUltraDbCommand? command = null;
            try
            {
                // The body runs only through the helper, which is handed this context along with
                // the delegate; any exception escaping the helper lands in the catch below.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The ??= means the command is built only on the first run of the delegate; if
                    // the helper invokes it again, the same command with the same parameter values
                    // is reused instead of a second one being created. The Address value is sent
                    // as a Guid here.
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_Delete")
                        .WithSqlParam("ID", System.Data.DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, map.ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, map.Type)
                        .WithSqlParam("Address", System.Data.DbType.Guid, map.Address);
                    // The affected-row count that ExecuteNonQuery returns is discarded, so
                    // deleting an ID with no matching row still completes without error.
                    command.ExecuteNonQuery();
                    // Logging happens only after the procedure returns; a failure skips it and
                    // goes straight to the catch.
                    logger.LogDebug("AssaAbloyDeviceMap_Delete " + map.ToJson());
                });
            }
            catch (Exception exc)
            {
                // Callers never see exc as-is; they get whatever exception ParseException builds
                // from the command and exc, with the logger passed along.
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                // Runs on both the success and the failure path, after ParseException has already
                // had its chance to read the command.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_Delete'.
        /// </summary>
        public async Task AssaAbloyDeviceMap_DeleteAsync(AssaAbloyDeviceMap map, CancellationToken ct = default)
        {
            // Same flow as the synchronous Delete, with the cancellation token passed both to the
            // helper and to the command execution.
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_Delete")
                        .WithSqlParam("ID", System.Data.DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, map.ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, map.Type)
                        .WithSqlParam("Address", System.Data.DbType.Guid, map.Address);
                    // ConfigureAwait(false) lets the continuation run without returning to the
                    // caller's captured context; the same applies to every await in this file.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("AssaAbloyDeviceMap_Delete " + map.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                // An explicit null check is needed here because DisposeAsync returns a ValueTask,
                // and a null-conditional call would yield a nullable ValueTask, which cannot be
                // awaited.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_GetList'.
        /// </summary>
        public IList<AssaAbloyDeviceMap> AssaAbloyDeviceMap_GetList(int? ControllerID = null, int? Type = null)
        {
            // Held outside the reader callback so the callback can assign it; it stays null if the
            // callback never runs.
            IList<AssaAbloyDeviceMap>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                // The generic helper passes back the delegate's return value, which becomes this
                // method's result.
                return ExecutionExceptionHelper.ExecuteCode<IList<AssaAbloyDeviceMap>>(this, () =>
                {
                    // Both filters are optional and the nullable values are handed to WithSqlParam
                    // unchanged, so calling with no arguments sends null for both.
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, Type);
                    // CommandBehavior.SingleResult tells the ADO.NET reader that only the first
                    // result set is expected.
                    command.ExecuteStoredProc((handler) =>
                    {
                        // When a ControllerID filter is given, every row read has its ControllerID
                        // set to the argument. With no ControllerID filter, the stored value is
                        // kept.
                        result = handler.ReadToList<AssaAbloyDeviceMap>((c, r) =>
                        {
                            if (ControllerID.HasValue) c.ControllerID = ControllerID.Value;
                        }, int.MaxValue);
                    }, CommandBehavior.SingleResult);
                    // When result is null, the interpolated JSON part is empty and only the filter
                    // values are logged.
                    this.logger.LogDebug($"AssaAbloyControllerMap_GetList @ControllerID={ControllerID}" + $"@Type={Type}" + $"{Environment.NewLine}{result?.ToJson()}");
                    // Never returns null: if the reader callback did not assign result, the caller
                    // gets a new empty list.
                    return result ?? new List<AssaAbloyDeviceMap>();
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_GetList'.
        /// </summary>
        public async Task<IList<AssaAbloyDeviceMap>> AssaAbloyDeviceMap_GetListAsync(int? ControllerID = null, int? Type = null, CancellationToken ct = default)
        {
            IList<AssaAbloyDeviceMap>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                // Mirrors the synchronous GetList, including the empty-list fallback and the
                // override of ControllerID on each row.
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AssaAbloyDeviceMap>>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, Type);
                    // The reader callback itself is synchronous; only the execution of the stored
                    // procedure is awaited, under the same token.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<AssaAbloyDeviceMap>((c, r) =>
                        {
                            // Same as the synchronous version: a null filter keeps the stored
                            // ControllerID on every row.
                            if (ControllerID.HasValue) c.ControllerID = ControllerID.Value;
                        }, int.MaxValue);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    // This log call runs only after the awaited execution has finished, so result
                    // already holds the list.
                    this.logger.LogDebug($"AssaAbloyControllerMap_GetList @ControllerID={ControllerID}" + $"@Type={Type}" + $"{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AssaAbloyDeviceMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, this.logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_Update'.
        /// </summary>
        public void AssaAbloyDeviceMap_Update(AssaAbloyDeviceMap map)
        {
            // Same shape as Delete, sending all four fields including ID; the ID is what
            // identifies the row to the procedure.
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, map.ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, map.Type)
                        .WithSqlParam("Address", System.Data.DbType.Guid, map.Address);
                    // As with Delete, the row count is ignored, so updating an ID that matches no
                    // row does not throw here.
                    command.ExecuteNonQuery();
                    logger.LogDebug("AssaAbloyDeviceMap_Update " + map.ToJson());
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDeviceMap_Update'.
        /// </summary>
        public async Task AssaAbloyDeviceMap_UpdateAsync(AssaAbloyDeviceMap map, CancellationToken ct = default)
        {
            // Async counterpart of Update; cancellation through ct surfaces as an exception that
            // goes through ParseException like any other failure.
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDeviceMap_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int32, map.ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, map.ControllerID)
                        .WithSqlParam("Type", System.Data.DbType.Int32, map.Type)
                        .WithSqlParam("Address", System.Data.DbType.Guid, map.Address);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("AssaAbloyDeviceMap_Update " + map.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        //------------------------------------------------------
        // End AssaAbloyDeviceMap
        //------------------------------------------------------
        //------------------------------------------------------
        // Start AssaAbloyDoors
        //------------------------------------------------------
        /// <summary>
        /// Generated from 'AssaAbloyDoors_Add'.
        /// </summary>
        public AssaAbloyDoor AssaAbloyDoors_Add(AssaAbloyDoor door)
        {
            IUltraDbCommand? command = null;
            try
            {
                // Unlike Delete and Update, this helper call returns a value: the same door
                // instance, with its ID filled in.
                return ExecutionExceptionHelper.ExecuteCode<AssaAbloyDoor>(this, () =>
                {
                    // Name and Description become DBNull.Value when they are null, while the four
                    // integer fields are sent as they stand. No ID parameter is sent because the
                    // procedure supplies it.
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Add")
                        .WithSqlParam("UserId", System.Data.DbType.Int32, door.UserId)
                        .WithSqlParam("ControllerId", System.Data.DbType.Int32, door.ControllerID)
                        .WithSqlParam("Address", System.Data.DbType.Int32, door.Address)
                        .WithSqlParam("ReaderID", System.Data.DbType.Int32, door.ReaderID)
                        .WithSqlParam("Name", System.Data.DbType.String, door.Name == null ? (object)DBNull.Value : door.Name)
                        .WithSqlParam("Description", System.Data.DbType.String, door.Description == null ? (object)DBNull.Value : door.Description);
                    // ExecuteScalar yields the first column of the first row, and the (int) cast
                    // unboxes it. If the procedure returns 42, door.ID becomes 42. If the value is
                    // null or boxed as a type other than Int32, the unboxing throws, and that
                    // exception goes through ParseException.
                    door.ID = (int)command.ExecuteScalar();
                    logger.LogDebug("AssaAbloyDoors_Add " + door.ToJson());
                    // The caller's object is changed in place and returned, so the argument and
                    // the result are the same reference.
                    return door;
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Generated from 'AssaAbloyDoors_Add'.
        /// </summary>
        public async Task<AssaAbloyDoor> AssaAbloyDoors_AddAsync(AssaAbloyDoor door, CancellationToken ct = default)
        {
            // Async counterpart of Add, with the same DBNull handling for Name and Description.
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<AssaAbloyDoor>(this, async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyDoors_Add")
                        .WithSqlParam("UserId", System.Data.DbType.Int32, door.UserId)
                        .WithSqlParam("ControllerId", System.Data.DbType.Int32, door.ControllerID)
                        .WithSqlParam("Address", System.Data.DbType.Int32, door.Address)
                        .WithSqlParam("ReaderID", System.Data.DbType.Int32, door.ReaderID)
                        .WithSqlParam("Name", System.Data.DbType.String, door.Name == null ? (object)DBNull.Value : door.Name)
                        .WithSqlParam("Description", System.Data.DbType.String, door.Description == null ? (object)DBNull.Value : door.Description);
                    // The scalar is requested as Int32 from the command, so the conversion happens
                    // inside ExecuteScalarAsync before the ID is assigned.
                    door.ID = (int)await command.ExecuteScalarAsync<System.Int32>(ct).ConfigureAwait(false);
                    logger.LogDebug("AssaAbloyDoors_Add " + door.ToJson());
                    return door;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                // Same null check as the other async methods, because DisposeAsync cannot be
                // awaited through a null-conditional call.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
