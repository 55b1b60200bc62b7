/*
 * Wraps the MercuryElevatorFloors stored procedures (update, list, delete and add) as methods on
 * the context, with async versions of list, delete and add. Every method uses the same pattern. A
 * command variable is declared outside the delegate given to ExecuteCode or ExecuteCodeAsync. The
 * delegate builds the command with LoadStoredProc and WithSqlParam, runs it and writes a debug log
 * entry. Any exception is rethrown through ExecutionExceptionHelper.ParseException, and the
 * command is disposed in finally. Input IDs are normalised on the way in and on the way out, so
 * that a stored NULL and a caller's 0 mean the same thing.
 */
namespace GalleLin.DataProvider
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.DependencyInjection;
    using GalleLin.Common;
    using GalleLin.Common.Interfaces;
    using DataProvider.Interfaces;
    using DataProvider.Interfaces.MillenniumNet;
    using DataProvider.Extensions;
    using DataProvider.Models;
    using MillenniumNet =  DataProvider.Models.MillenniumNet;

    public partial class MillenniumNetContext
    {
        #region MercuryElevatorFloors
        /// <summary>
        /// Runs MercuryElevatorFloors_Update for the row ID and returns nothing. InputID is
        /// normalised before sending, while OutputID is sent exactly as given, including null.
        /// </summary>
        public void MercuryElevatorFloors_Update
        (
            int ID,
            int? InputID,
            int? OutputID = null
        )
        {
            // Declared outside the delegate so that the catch and finally blocks can reach the
            // command, and so that a command built by one run of the delegate survives into any
            // later run.
            IUltraDbCommand command = null;
            try
            {
                // The lambda is handed to ExecuteCode rather than run directly, so the stored
                // procedure call happens inside whatever that wrapper adds around it.
                this.ExecuteCode(() =>
                {
                    // Builds the command only on the first run of the delegate; any further run
                    // reuses the same command and parameters instead of loading the procedure
                    // again.
                    if (command == null)
                    {
                        // InputID values of null or 0 or less are all sent as null: 0 becomes
                        // null, -3 becomes null, 7 stays 7. Only this call passes PassNullValue:
                        // true for the normalised InputID.
                        command = this.LoadStoredProc("MercuryElevatorFloors_Update")
                            .WithSqlParam("ID", DbType.Int32, ID)
                            .WithSqlParam("InputID", DbType.Int32, (!InputID.HasValue || InputID.Value <= 0 ? null : InputID), PassNullValue: true)
                            .WithSqlParam("OutputID", DbType.Int32, OutputID);
                    }
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryElevatorFloors_Update @ID={ID}, @InputID={InputID}, @OutputID={OutputID}");
                });
            }
            catch (Exception ex)
            {
                // The command passed here is still null when the failure happened before
                // LoadStoredProc returned, for example inside the wrapper itself.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on success and on failure, so the command is released even when
                // ParseException's result is thrown.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Filters the floor list by any mix of elevator, controller and operator; each filter left
        /// null is sent as null.
        /// </summary>
        public IList<MillenniumNet.MercuryElevatorFloor> MercuryElevatorFloors_GetList
        (
            int? ElevatorID = null,
            int? ControllerID = null,
            int? OperatorID = null
        )
        {
            IList<MillenniumNet.MercuryElevatorFloor> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryElevatorFloors_GetList")
                            .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                            .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }
                    // SingleResult tells the reader to expect one result set, and the callback
                    // fills the captured result from it.
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<MillenniumNet.MercuryElevatorFloor>((o, r) =>
                        {
                            // A NULL InputID column is read back as 0, which mirrors the write
                            // side turning 0 or less into null. For example, a floor added with
                            // InputID 0 is stored with NULL and listed again with InputID 0.
                            o.InputID = (int?)(r["InputID"] == DBNull.Value ? 0 : r["InputID"]);
                        });
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"MercuryElevatorFloors_GetList @ElevatorID={ElevatorID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers get an empty list instead of null when the reader callback never
                    // assigned a result.
                    return result ?? new List<MillenniumNet.MercuryElevatorFloor>();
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
        /// Async twin of MercuryElevatorFloors_GetList. The same token ct is passed both to
        /// ExecuteCodeAsync and to the procedure call, so cancellation can reach either layer.
        /// </summary>
        public async Task<IList<MillenniumNet.MercuryElevatorFloor>> MercuryElevatorFloors_GetListAsync
        (
            int? ElevatorID = null,
            int? ControllerID = null,
            int? OperatorID = null,
            CancellationToken ct = default(CancellationToken)
        )
        {
            IList<MillenniumNet.MercuryElevatorFloor> result = null;
            IUltraDbCommand command = null;
            try
            {
                // ConfigureAwait(false) on every await here means the continuations do not resume
                // on the caller's synchronization context.
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryElevatorFloors_GetList")
                            .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                            .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }
                    // Same mapping as the synchronous list, including InputID NULL becoming 0, but
                    // awaited with the cancellation token.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<MillenniumNet.MercuryElevatorFloor>((o, r) =>
                        {
                            o.InputID = (int?)(r["InputID"] == DBNull.Value ? 0 : r["InputID"]);
                        });
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"MercuryElevatorFloors_GetList @ElevatorID={ElevatorID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MillenniumNet.MercuryElevatorFloor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is awaited through DisposeAsync rather than Dispose so that release
                // also stays asynchronous; it is skipped when building failed before a command
                // existed.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs MercuryElevatorFloors_Delete for one ID and returns nothing.
        /// </summary>
        public void MercuryElevatorFloors_Delete
        (
            int ID
        )
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryElevatorFloors_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryElevatorFloors_Delete @ID={ID}");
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
        /// Async twin of MercuryElevatorFloors_Delete, with the token passed to both the wrapper
        /// and ExecuteNonQueryAsync.
        /// </summary>
        public async Task MercuryElevatorFloors_DeleteAsync
        (
            int ID,
            CancellationToken ct = default(CancellationToken)
        )
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryElevatorFloors_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryElevatorFloors_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Inserts a floor through MercuryElevatorFloors_Add and returns the scalar the procedure
        /// yields as the new ID. Floor is a byte sent as DbType.Byte, so it is limited to 0 to 255.
        /// </summary>
        public int MercuryElevatorFloors_Add
        (
            int ElevatorID,
            int OutputID,
            byte Floor,
            int? InputID = null
        )
        {
            IUltraDbCommand command = null;
            var ID = 0;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // InputID gets the same rule as in Update (0 or less becomes null), but
                        // here WithSqlParam is called without PassNullValue.
                        command = this.LoadStoredProc("MercuryElevatorFloors_Add")
                            .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                            .WithSqlParam("InputID", DbType.Int32, (!InputID.HasValue || InputID.Value <= 0 ? null : InputID))
                            .WithSqlParam("OutputID", DbType.Int32, OutputID)
                            .WithSqlParam("Floor", DbType.Byte, Floor);
                    }
                    // The first column of the first row is unboxed straight to int, so a null or
                    // non-Int32 scalar makes this cast throw. That exception then goes through
                    // ParseException like any other.
                    ID = (int)command.ExecuteScalar();
                    logger.LogDebug($"MercuryElevatorFloors_Add @ElevatorID={ElevatorID},@OutputID={OutputID}, @Floor={Floor}, @InputID={InputID}");
                    return ID;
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
        /// Async twin of MercuryElevatorFloors_Add, with the same parameters, InputID rule and
        /// logging.
        /// </summary>
        public async Task<int> MercuryElevatorFloors_AddAsync
        (
            int ElevatorID,
            int OutputID,
            byte Floor,
            int? InputID = null,
            CancellationToken ct = default(CancellationToken)
        )
        {
            IUltraDbCommand command = null;
            var ID = 0;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryElevatorFloors_Add")
                            .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID)
                            .WithSqlParam("InputID", DbType.Int32, (!InputID.HasValue || InputID.Value <= 0 ? null : InputID))
                            .WithSqlParam("OutputID", DbType.Int32, OutputID)
                            .WithSqlParam("Floor", DbType.Byte, Floor);
                    }
                    // The awaited scalar is unboxed to int the same way as in the synchronous Add,
                    // with the cancellation token passed to ExecuteScalarAsync.
                    ID = (int) await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryElevatorFloors_Add @ElevatorID={ElevatorID},@OutputID={OutputID}, @Floor={Floor}, @InputID={InputID}");
                    return ID;
                },ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion
    }
}
