/*
 * Data-access methods on the context that call stored procedures to check whether an elevator
 * address is free and to add, delete and list floor records. Each method builds its command inside
 * a delegate passed to ExecutionExceptionHelper, runs it, writes a debug log entry and returns the
 * result. Any exception is rethrown as the value ParseException builds from the command and the
 * error. The command is disposed in a finally block. Sync and async variants follow the same
 * steps, and the controller ID is sent to the procedures under the SiteID parameter name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.CardholderImages;
using GalleLin.DataProvider.Models.MillenniumNet.CommonModels;
using GalleLin.DataProvider.Models.MillenniumNet.IdentResources;
using GalleLin.DataProvider.Models.FENRIVEX.UIConfiguration;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        #region [ DCDElevators ]

        /// <summary>
        /// Check if address can be used for ElevatorID
        /// </summary>
        public async Task<bool> DCDElevators_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default)
        {
            // Declared outside the delegate so the catch and finally blocks can reach it; it is
            // still null if the failure happens before the command is built.
            IUltraDbCommand command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // If the helper runs the delegate more than once, this guard reuses the
                    // command already built. Building a new one would overwrite the reference, and
                    // the earlier command would never be disposed.
                    if (command == null)
                    {
                        // ControllerID is bound to the procedure's SiteID parameter. ID is
                        // nullable and defaults to null, so callers may omit it.
                        command = this
                        .LoadStoredProc("DCDElevators_ValidateAddress")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID)
                        .WithSqlParam("Address", DbType.Byte, Address);
                    }

                    bool result;

                    var count = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    // Convert.ToInt32 turns a null scalar, which is what a query with no rows
                    // returns, into 0. The result is true only when the procedure returns exactly
                    // 1; a count of 0 or 2 both give false.
                    result = (1 == Convert.ToInt32(count));

                    logger.LogDebug($"DCDElevators_ValidateName @Address={Address}, @ID={ID} @ControllerID={ControllerID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The command passed here may be null if building it failed. Whatever
                // ParseException returns is thrown in place of the original exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    // Running this in finally disposes the command after success, failure and
                    // cancellation alike.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion [ DCDElevators ]

        #region [ DCDFloors ]

        /// <summary> 
        /// Insert a single record into DCDFloors and optionally select into OUTPUT parameters 
        /// </summary> 
        public DCDFloor DCDFloors_Add(DCDFloor Floor)

        {
            IUltraDbCommand command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    return Floor;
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
        /// Asynchronous command to insert a single record into DCDFloors and optionally select into OUTPUT parameters
        /// </summary>
        public async Task<DCDFloor> DCDFloors_AddAsync(DCDFloor Floor, CancellationToken ct = default)

        {
            IUltraDbCommand command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        // ControllerID is sent under its own name here, while the validate, delete
                        // and list procedures in this file receive the controller as SiteID.
                        command = this
                        .LoadStoredProc("DCDFloors_Add")
                        .WithSqlParam("Number", Floor.Number)
                        .WithSqlParam("Name", Floor.Name)
                        .WithSqlParam("FireLevel", Floor.FireLevel)
                        .WithSqlParam("UseFloorPlan", Floor.UseFloorPlan)
                        .WithSqlParam("FloorLevel", Floor.FloorLevel)
                        .WithSqlParam("MapName", Floor.MapName)
                        .WithSqlParam("ControllerID", Floor.ControllerID)
                        .WithSqlParam("ElevatorID", Floor.ElevatorID);
                    }

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    // The same Floor instance that came in is returned. No values are read back
                    // from the command, so any column the database fills in is not reflected in
                    // it.
                    return Floor;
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
        ///  Delete a single record from DCDFloors by primary key. 
        /// </summary>
        public void DCDFloors_Delete(int ID)

        {
            IUltraDbCommand command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this
                        .LoadStoredProc("DCDFloors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    // The log entry is written only after the command completes, so a delete that
                    // throws leaves no debug entry from this method.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDFloors_Delete @ID={ID}");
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
        /// Asynchronous task to delete a single record from DCDFloors by primary key. 
        /// </summary> 
        public async Task DCDFloors_DeleteAsync(int ID, CancellationToken ct = default)

        {
            IUltraDbCommand command = null;

            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this
                        .LoadStoredProc("DCDFloors_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    // The token is passed to the execution, so cancellation surfaces as an
                    // exception. That exception goes through the catch below like any other
                    // failure.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDFloors_Delete @ID={ID}");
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
        ///  Select records from the DCDFloors by a foreign key.  
        /// </summary>
        public IList<DCDFloor> DCDFloors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null, int? ElevatorID = null)

        {
            // Stays null if the reader callback never runs; the return statement below turns that
            // into an empty list.
            IList<DCDFloor> result = null;
            IUltraDbCommand command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Every filter is nullable and is passed through as given; how a null
                        // filter narrows the rows is decided inside the procedure.
                        command = this
                        .LoadStoredProc("DCDFloors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);
                    }

                    // SingleResult tells the provider that only the first result set is read.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<DCDFloor>((o, r) =>
                        {
                            // After ReadToList fills each object, this callback copies the SiteID
                            // column into ControllerID, because the column name differs from the
                            // property name. The (int) cast throws if the column holds DBNull.
                            o.ControllerID = (int)r["SiteID"];
                        });
                    }, CommandBehavior.SingleResult);

                    // The whole list is serialized to JSON in the debug message, so long lists
                    // make long log entries. The null-conditional operator skips serialization
                    // when result is null.
                    logger.LogDebug($"DCDFloors_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}, @ElevatorID={ElevatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Callers never get null: an unset result becomes a new, empty list.
                    return result ?? new List<DCDFloor>();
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
        ///  Asynchronous task to select records from the DCDFloors by a foreign key.  
        /// </summary>
        public async Task<IList<DCDFloor>> DCDFloors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, int? ElevatorID = null, CancellationToken ct = default)

        {
            IList<DCDFloor> result = null;
            IUltraDbCommand command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this
                        .LoadStoredProc("DCDFloors_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID)
                        .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);

                    }

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        // Same mapping as the synchronous version: the SiteID column fills
                        // ControllerID, and a DBNull value makes the cast throw.
                        result = handler.ReadToList<DCDFloor>((o, r) => { o.ControllerID = (int)r["SiteID"]; });
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"DCDFloors_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}, @ElevatorID={ElevatorID}{Environment.NewLine}{result?.ToJson()}");

                    // An empty list replaces a null result here as well, so both variants return
                    // the same shape for zero rows.
                    return result ?? new List<DCDFloor>();
                }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    // The asynchronous dispose is awaited so the command is released before the
                    // task completes or the parsed exception reaches the caller.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion [DCDFloors]
    }
}
