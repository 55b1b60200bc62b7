/*
 * Runs the device-map stored procedures for one controller and device type, reads their single
 * result set into lists, logs each call at debug level and returns an empty list instead of null.
 * Each method builds its command with LoadStoredProc and WithSqlParam, runs the read inside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, and sends any exception through
 * ParseException. The command lives outside that delegate so the catch and finally blocks can
 * reach it, and it is always disposed in finally. Synchronous methods reuse an existing command if
 * their delegate runs again, while asynchronous ones build a fresh one each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.CustomerDatabase;
using Npgsql;
using GalleLin.Common;
using static GalleLin.Common.Enums.CardEnums;
using System.Linq.Expressions;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {


        /// <summary>
        /// Returns the map rows that MercuryDeviceMap_GetAdded reports for the controller and
        /// device type, honouring ct for the command run.
        /// </summary>
        public async Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetAddedAsync(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType, CancellationToken ct = default)
        {
            // Declared outside the delegate because the inner handler lambda assigns it and the
            // logging and return read it afterwards.
            IList<MercuryDeviceMap> result = null;
            // Kept at method scope so ParseException and the finally block can use it; it stays
            // null if LoadStoredProc throws before assignment.
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The enum is cast to int because the procedure parameter is declared as Int32
                    // under the name ObjectType.
                    command = this.LoadStoredProc("MercuryDeviceMap_GetAdded")
                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                    ;
                    await command.ExecuteStoredProcAsync(ct, async (handler) =>
                    {
                        // int.MaxValue is passed as the second ReadToList argument, and null is
                        // given where the busy-number readers pass a row callback.
                        result = handler.ReadToList<MercuryDeviceMap>(null, int.MaxValue);
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    // result?.ToJson() lets the log line still be written when the handler never
                    // assigned a list.
                    logger.LogDebug($"MercuryDeviceMap_GetAdded @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
                    // If the handler did not run or produced null, callers get an empty list, so
                    // they can iterate without a null check.
                    return result ?? new List<MercuryDeviceMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // ParseException builds the exception that is thrown, and it receives the command,
                // which is null if the failure happened while loading the procedure.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaited disposal runs on success and failure alike, and the null check skips it
                // when no command was created.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronous lookup of the device numbers that MercuryDeviceMap_GetBusyDeviceNumbers
        /// returns, flattened from rows to plain integers.
        /// </summary>
        public IList<int> MercuryDeviceMap_GetBusyDeviceNumbers(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType)
        {
            IList<int> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Building the command only once means a second run of this delegate reuses
                    // it, and the single instance is the one disposed in finally.
                    if (command == null)
                        command = this.LoadStoredProc("MercuryDeviceMap_GetBusyDeviceNumbers")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                        ;
                    command.ExecuteStoredProc(handler =>
                    {
                        // Each row is read into a helperInt holder and then projected to its ID,
                        // so a result of rows 3, 7 and 12 becomes the list [3, 7, 12].
                        result = handler.ReadToList<helperInt>((o, r) =>
                        {
                            // The first column is unboxed straight to int, so a DBNull or
                            // non-Int32 value there throws InvalidCastException, which ends up in
                            // ParseException.
                            o.ID = (int)r[0];
                        }, int.MaxValue).Select(x => x.ID).ToList();
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryDeviceMap_GetBusyDeviceNumbers @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
                    // An empty list stands in for a null result, in the same way as the other
                    // lookups.
                    return result ?? new List<int>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command whether the call succeeded or threw, and does nothing if it
                // was never created.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of the busy-number lookup, with the same Int32 reading of the first
        /// column and cancellation through ct.
        /// </summary>
        public async Task<IList<int>> MercuryDeviceMap_GetBusyDeviceNumbersAsync(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType, CancellationToken ct = default)
        {
            IList<int> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Unlike the synchronous form there is no null guard, so each run of the
                    // delegate assigns a new command.
                    command = this.LoadStoredProc("MercuryDeviceMap_GetBusyDeviceNumbers")
                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                    ;
                    await command.ExecuteStoredProcAsync(ct, async (handler) =>
                    {
                        result = handler.ReadToList<helperInt>((o, r) =>
                        {
                            o.ID = (int)r[0];
                        }, int.MaxValue).Select(x => x.ID).ToList();
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryDeviceMap_GetBusyDeviceNumbers @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<int>();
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
        /// Looks up map rows by controller and type, optionally narrowed by ObjectID and
        /// DeviceNumber, which are passed through unchanged even when null.
        /// </summary>
        public IList<MercuryDeviceMap> MercuryDeviceMap_GetItem(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType, int? ObjectID = null, int? DeviceNumber = null)
        {
            IList<MercuryDeviceMap> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Same one-time construction as the busy-number lookup, here with four
                    // parameters whose order matches the async GetItem.
                    if (command == null)
                        command = this.LoadStoredProc("MercuryDeviceMap_GetItem")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                        .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                        .WithSqlParam("DeviceNumber", DbType.Int32, DeviceNumber)
                        ;
                    // The procedure is run with CommandBehavior.SingleResult, so only one result
                    // set is requested and read.
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<MercuryDeviceMap>(null, int.MaxValue);
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryDeviceMap_GetItem @ControllerID={ControllerID}, @DeviceType={DeviceType}, @ObjectID={ObjectID}, @DeviceNumber={DeviceNumber}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryDeviceMap>();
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
        /// Asynchronous GetItem, taking the same optional ObjectID and DeviceNumber filters plus a
        /// cancellation token.
        /// </summary>
        public async Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetItemAsync(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType, int? ObjectID = null, int? DeviceNumber = null, CancellationToken ct = default)
        {
            IList<MercuryDeviceMap> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = this.LoadStoredProc("MercuryDeviceMap_GetItem")
                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                    .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                    .WithSqlParam("DeviceNumber", DbType.Int32, DeviceNumber)
                    ;
                    // ct is handed to ExecuteStoredProcAsync as well as to ExecuteCodeAsync, so
                    // both the outer wrapper and the command run receive it.
                    await command.ExecuteStoredProcAsync(ct, async (handler) =>
                    {
                        result = handler.ReadToList<MercuryDeviceMap>(null, int.MaxValue);
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryDeviceMap_GetItem @ControllerID={ControllerID}, @DeviceType={DeviceType}, @ObjectID={ObjectID}, @DeviceNumber={DeviceNumber}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryDeviceMap>();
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
        /// Synchronous lookup of the rows that MercuryDeviceMap_GetToDelete returns for the
        /// controller and device type.
        /// </summary>
        public IList<MercuryDeviceMap> MercuryDeviceMap_GetToDelete(int ControllerID, GalleLin.Common.Mercury.MercuryDeviceType DeviceType)
        {
            IList<MercuryDeviceMap> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("MercuryDeviceMap_GetToDelete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("ObjectType", DbType.Int32, (int)DeviceType)
                        ;
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<MercuryDeviceMap>(null, int.MaxValue);
                    }, commandBehaviour: CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryDeviceMap_GetToDelete @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
                    // As in every method here, a missing result becomes an empty list, so callers
                    // can loop over it directly.
                    return result ?? new List<MercuryDeviceMap>();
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
    }
}
