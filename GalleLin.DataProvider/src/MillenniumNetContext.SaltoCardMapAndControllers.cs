/*
 * Runs stored procedures that update and list external user IDs mapped to a controller, and that
 * add and delete controllers; the delete-list, add and delete calls each come as a blocking method
 * and an async twin, the map update as an async method only. Every method follows one pattern: a
 * command variable declared outside the ExecuteCode or ExecuteCodeAsync delegate is built by
 * LoadStoredProc and WithSqlParam, executed, and a debug line is logged after it completes. Any
 * exception is passed, together with that command, to ExecutionExceptionHelper.ParseException, and
 * the exception it returns is thrown. The finally block disposes the command whether the call
 * succeeded or not, and no command outlives its method call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Maps;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using FENRIVEX.APIMobile.Models;
using Microsoft.Extensions.Configuration;
using static GalleLin.Common.ConstantManager;
using static GalleLin.Common.EnumManager;
using api = ServerCommon.Constants.SQLApi.StoredProceduresNames;
using sp = ServerCommon.Constants.SQLSP.StoredProceduresNames;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Executes the card map update procedure for one controller and external user, returning
        /// nothing and reading no rows back.
        /// </summary>
        public async Task SaltoCardMap_UpdateAsync(int ControllerID, int ExtUserID, CancellationToken ct = default)
        {
            // Declared outside the delegate so the catch block can hand it to ParseException and
            // the finally block can dispose it, even when the failure happens inside
            // ExecuteCodeAsync.
            IUltraDbCommand command = null;
            try
            {
                await this
                      .ExecuteCodeAsync(async () =>
                                        {
                                            // The null-coalescing assignment builds the command
                                            // only on the first run of the delegate; if
                                            // ExecuteCodeAsync invokes it again, the same command
                                            // and parameters are reused instead of a second one
                                            // being created and left undisposed.
                                            command ??= this.LoadStoredProc(api.SaltoCardMap_Update)
                                                            .WithSqlParam(nameof(ControllerID), DbType.Int32, ControllerID)
                                                            .WithSqlParam(nameof(ExtUserID),   DbType.Int32, ExtUserID);
                                            // The cancellation token reaches the database call
                                            // itself, so cancelling stops the running command and
                                            // not only the wrapper.
                                            await command.ExecuteNonQueryAsync(ct)
                                                         .ConfigureAwait(false);

                                            // Logged only after the command returns, so a failed
                                            // update produces no debug line here, only whatever
                                            // ParseException records.
                                            logger.LogDebug($"SaltoCardMap_Update @{nameof(ControllerID)} = {ControllerID}, @{nameof(ExtUserID)} = {ExtUserID}");
                                        },
                                        ct)
                      .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // ParseException returns an exception rather than throwing it, and this throw
                // raises it; the command is passed while still undisposed because finally runs
                // after this line.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The command is null if LoadStoredProc or WithSqlParam failed before assignment,
                // hence the check.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the external user IDs that the procedure lists for the given controller, never
        /// null.
        /// </summary>
        public IList<int> SaltoCardMap_GetDeleteList(int ControllerID)
        {
            // Starts as null so the reader callback can assign it; it stays null if the callback
            // is never invoked.
            var        result  = (IList<int>)null;
            IUltraDbCommand command = null;
            try
            {
                return this
                       .ExecuteCode(() =>
                                    {
                                        command ??= this.LoadStoredProc(api.SaltoCardMap_GetDeleteList)
                                                        .WithSqlParam(nameof(ControllerID), DbType.Int32, ControllerID);
                                        // The callback reads the single result set into
                                        // ExtUserIDHelper rows and keeps only their ExtUserID
                                        // values. For example, rows with ExtUserID 7 and 12
                                        // produce the list [7, 12], in reader order.
                                        command.ExecuteStoredProc(h => result = h.ReadToList<ExtUserIDHelper>()
                                                                                 .Select(x => x.ExtUserID)
                                                                                 .ToList(),
                                                                  CommandBehavior.SingleResult);
                                        // The null-conditional operator lets the log line be
                                        // written even when result was never assigned.
                                        logger.LogDebug($"{api.SaltoCardMap_GetDeleteList}  @{nameof(ControllerID)}={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                                        // Substitutes an empty list, so callers can iterate
                                        // without a null check when the procedure returns nothing
                                        // or the callback did not run.
                                        return result ?? new List<int>();
                                    });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after the catch block has used the command, so ParseException always sees
                // it before disposal.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of SaltoCardMap_GetDeleteList with the same projection and empty-list result,
        /// passing the token to the reader call.
        /// </summary>
        public async Task<IList<int>> SaltoCardMap_GetDeleteListAsync(int ControllerID, CancellationToken ct = default)
        {
            var        result  = (IList<int>)null;
            IUltraDbCommand command = null;

            try
            {
                return await this
                             .ExecuteCodeAsync(async () =>
                                               {
                                                   command ??= this.LoadStoredProc(api.SaltoCardMap_GetDeleteList)
                                                                   .WithSqlParam(nameof(ControllerID), DbType.Int32, ControllerID);
                                                   await command.ExecuteStoredProcAsync(h => result = h.ReadToList<ExtUserIDHelper>()
                                                                                                       .Select(x => x.ExtUserID)
                                                                                                       .ToList(),
                                                                                        CommandBehavior.SingleResult, ct)
                                                                .ConfigureAwait(false);
                                                   logger.LogDebug($"{api.SaltoCardMap_GetDeleteList}  @{nameof(ControllerID)}={ControllerID}{Environment.NewLine}{result.ToJson()}");
                                                   // Same fallback as the blocking version: an empty
                                                   // list instead of null.
                                                   return result ?? new List<int>();
                                               },
                                               ct)
                             .ConfigureAwait(false);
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
        /// Inserts a controller through the add procedure and writes the new ID back into the same
        /// object before returning it.
        /// </summary>
        public SaltoController SaltoControllers_Add(SaltoController controller)
        {
            IUltraDbCommand command = null;
            try
            {
                return this
                       .ExecuteCode(() =>
                                    {
                                        // String parameters get explicit sizes of 150, 150 and 39
                                        // characters; IPPort is sent as a 16-bit integer and
                                        // PollingTime as a byte, so values outside those types'
                                        // ranges cannot be passed as they are.
                                        command ??= this.LoadStoredProc(api.SaltoControllers_Add)
                                                        .WithSqlParam(nameof(controller.Name),        DbType.String, controller.Name, p => p.Size = 150)
                                                        .WithSqlParam(nameof(controller.Description), DbType.String, controller.Description, p => p.Size = 150)
                                                        .WithSqlParam(nameof(controller.TenantID),    DbType.Int32, controller.TenantID)
                                                        .WithSqlParam(nameof(controller.OnLine),      DbType.Boolean, controller.OnLine)
                                                        .WithSqlParam(nameof(controller.IPAddress),   DbType.String, controller.IPAddress, p => p.Size = 39)
                                                        .WithSqlParam(nameof(controller.IPPort),      DbType.Int16, controller.IPPort)
                                                        .WithSqlParam(nameof(controller.PollingTime), DbType.Byte, controller.PollingTime);
                                        // Takes the first column of the first row as the new ID;
                                        // if the procedure returns null or a value that is not a
                                        // boxed int, the unboxing cast throws and the catch block
                                        // handles it like any other failure.
                                        controller.ID = (int)command.ExecuteScalar();
                                        logger.LogDebug($"{api.SaltoControllers_Add} {controller.ToJson()}");
                                        // Returns the caller's own instance, now mutated, rather
                                        // than a copy; the logged JSON already includes the new
                                        // ID.
                                        return controller;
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
        /// Async form of SaltoControllers_Add; it builds the same parameters and likewise sets ID
        /// on the passed object.
        /// </summary>
        public async Task<SaltoController> SaltoControllers_AddAsync(SaltoController controller, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this
                             .ExecuteCodeAsync(async () =>
                                               {
                                                   command ??= this.LoadStoredProc(api.SaltoControllers_Add)
                                                                   .WithSqlParam(nameof(controller.Name),        DbType.String, controller.Name, p => p.Size = 150)
                                                                   .WithSqlParam(nameof(controller.Description), DbType.String, controller.Description, p => p.Size = 150)
                                                                   .WithSqlParam(nameof(controller.TenantID),    DbType.Int32, controller.TenantID)
                                                                   .WithSqlParam(nameof(controller.OnLine),      DbType.Boolean, controller.OnLine)
                                                                   .WithSqlParam(nameof(controller.IPAddress),   DbType.String, controller.IPAddress, p => p.Size = 39)
                                                                   .WithSqlParam(nameof(controller.IPPort),      DbType.Int16, controller.IPPort)
                                                                   .WithSqlParam(nameof(controller.PollingTime), DbType.Byte, controller.PollingTime);
                                                   // The await completes before the cast, so the cast
                                                   // applies to the scalar value and not to the task.
                                                   controller.ID = (int)await command.ExecuteScalarAsync(ct)
                                                                                     .ConfigureAwait(false);
                                                   logger.LogDebug($"{api.SaltoControllers_Add} {controller.ToJson()}");
                                                   return controller;
                                               },
                                               ct)
                             .ConfigureAwait(false);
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
        /// Deletes one controller by ID; the affected row count from ExecuteNonQuery is discarded,
        /// so an ID that matches no row is not reported to the caller.
        /// </summary>
        public void SaltoControllers_Delete(int ID)
        {
            IUltraDbCommand command = null;
            try
            {
                this
                    .ExecuteCode(() =>
                                 {
                                     command ??= this.LoadStoredProc(api.SaltoControllers_Delete)
                                                     .WithSqlParam(nameof(ID), DbType.Int32, ID);
                                     // Runs synchronously on the calling thread, unlike the async
                                     // twin below.
                                     command.ExecuteNonQuery();
                                     logger.LogDebug($"{api.SaltoControllers_Delete} @{nameof(ID)}={ID}");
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
        /// Async form of SaltoControllers_Delete; the token is passed both to ExecuteCodeAsync and
        /// to the command.
        /// </summary>
        public async Task SaltoControllers_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this
                      .ExecuteCodeAsync(async () =>
                                        {
                                            command ??= this.LoadStoredProc(api.SaltoControllers_Delete)
                                                            .WithSqlParam(nameof(ID), DbType.Int32, ID);
                                            // As in the blocking version, the row count is not
                                            // checked.
                                            await command.ExecuteNonQueryAsync(ct)
                                                         .ConfigureAwait(false);
                                            logger.LogDebug($"{api.SaltoControllers_Delete} @{nameof(ID)}={ID}");
                                        },
                                        ct)
                      .ConfigureAwait(false);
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
