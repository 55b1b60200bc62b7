/*
 * Wraps the DCDElevatorCars stored procedures (delete, list, update and name check) as methods on
 * the context, most of them in a sync and an async form. Each method builds its command inside a
 * lambda handed to ExecuteCode or ExecuteCodeAsync, runs it, writes a debug log line and disposes
 * the command in finally. The command variable lives outside the lambda so that the catch block
 * can pass it to ExecutionExceptionHelper.ParseException and finally can dispose it. The model's
 * ControllerID is sent and read under the name SiteID.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        public void DCDElevatorCars_Delete(int ID)
        {
            // Declared outside the try so catch and finally can reach it; it stays null if the
            // failure happens before LoadStoredProc returns, and then ParseException gets null and
            // the null-conditional Dispose is skipped.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // The command is built only on the first run of the lambda; if the lambda runs
                    // again, the same command and parameters are reused rather than built a second
                    // time.
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDElevatorCars_Delete @ID={ID}");
                });
            }
            catch (Exception e)
            {
                // The exception returned by ParseException is thrown in place of the caught one,
                // so callers see that result rather than the raw exception.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async form of the delete; the token goes both to ExecuteCodeAsync and to the query
        /// itself.
        /// </summary>
        public async System.Threading.Tasks.Task DCDElevatorCars_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorCars_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // DisposeAsync is awaited here rather than calling Dispose, so cleanup stays
                // asynchronous.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The three filters are passed to the procedure as given, including null; how nulls narrow
        /// the list is up to the procedure.
        /// </summary>
        public IList<DCDElevatorCar> DCDElevatorCars_GetList(int? ID = default, int? OperatorID = default, int? ControllerID = default)
        {
            // Held outside the lambda because the reader callback assigns it and the lambda's
            // return reads it afterwards.
            IList<DCDElevatorCar> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode<IList<DCDElevatorCar>>(() =>
                {
                    // The ControllerID argument is sent under the parameter name SiteID.
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                            .WithSqlParam("SiteID", System.Data.DbType.Int32, ControllerID);
                    // SingleResult asks for only the first result set, which is the only one read
                    // into the list.
                    command.ExecuteStoredProc(h =>
                    {
                        // ReadToList fills each object, and the callback then sets ControllerID
                        // from the SiteID column; a DBNull in that column cannot be unboxed to int
                        // and would throw InvalidCastException.
                        result = h.ReadToList<DCDElevatorCar>((o, r) =>
                        {
                            o.ControllerID = (int)r["SiteID"];
                        }); ;
                    }, System.Data.CommandBehavior.SingleResult);
                    // The whole list is serialized into the debug message, so its size grows with
                    // the number of rows.
                    logger.LogDebug($"DCDElevatorCars_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    // If the callback never assigned result, an empty list is returned, so callers
                    // get an empty list rather than null.
                    return result ?? new List<DCDElevatorCar>();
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
        /// Async form of the list query with the same parameters, mapping and empty-list fallback.
        /// </summary>
        public async Task<IList<DCDElevatorCar>> DCDElevatorCars_GetListAsync(int? ID = default, int? OperatorID = default, int? ControllerID = default, CancellationToken ct = default)
        {
            IList<DCDElevatorCar> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                            .WithSqlParam("SiteID", System.Data.DbType.Int32, ControllerID);
                    // The token is passed to the reader call so cancellation can stop the query
                    // itself.
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<DCDElevatorCar>((o, r) =>
                        {
                            o.ControllerID = (int)r["SiteID"];
                        }); ;
                    }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorCars_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDElevatorCar>();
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
        /// Sends every editable field of the given car, keyed by its ID; a null elevatorCar throws
        /// inside the lambda and reaches ParseException with command still null.
        /// </summary>
        public void DCDElevatorCars_Update(DCDElevatorCar elevatorCar)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Name and Description are sized to 150; Address goes as a single byte and
                    // ControllerID as SiteID.
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_Update")
                            .WithSqlParam("ID",  System.Data.DbType.Int32, elevatorCar.ID )
                            .WithSqlParam("Name",  System.Data.DbType.String, elevatorCar.Name, p=> { p.Size = 150; } )
                            .WithSqlParam("Description", System.Data.DbType.String, elevatorCar.Description, p => { p.Size = 150; })
                            .WithSqlParam("SiteID", System.Data.DbType.Int32, elevatorCar.ControllerID )
                            .WithSqlParam("Address", System.Data.DbType.Byte, elevatorCar.Address );
                        // Despite the indentation, this line is outside the if, so the update runs
                        // on each run of the lambda, not only when the command is first built.
                        command.ExecuteNonQuery();
                    // The whole entity is serialized for the log, not only its ID.
                    logger.LogDebug("DCDElevatorCars_Update " + elevatorCar.ToJson());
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
        /// Async form of the update with the same parameter list and sizes.
        /// </summary>
        public async System.Threading.Tasks.Task DCDElevatorCars_UpdateAsync(DCDElevatorCar elevatorCar, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_Update")
                            .WithSqlParam("ID", System.Data.DbType.Int32, elevatorCar.ID)
                            .WithSqlParam("Name", System.Data.DbType.String, elevatorCar.Name, p => { p.Size = 150; })
                            .WithSqlParam("Description", System.Data.DbType.String, elevatorCar.Description, p => { p.Size = 150; })
                            .WithSqlParam("SiteID", System.Data.DbType.Int32, elevatorCar.ControllerID)
                            .WithSqlParam("Address", System.Data.DbType.Byte, elevatorCar.Address);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDElevatorCars_Update " + elevatorCar.ToJson());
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
        /// Returns true only when the procedure's scalar result converts to exactly 1; ID is
        /// optional and is sent as given.
        /// </summary>
        public bool DCDElevatorCars_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode<bool>(() =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDElevatorCars_ValidateName")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("Name", System.Data.DbType.String, Name, p => { p.Size = 150; });
                    // Convert.ToInt32 turns a null scalar into 0, which gives false; a scalar of 1
                    // gives true, and 0 or 2 give false.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                    logger.LogDebug($"DCDElevatorCars_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Dispose runs whether the check succeeded or threw.
                command?.Dispose();
            }
        }
    }
}
