/*
 * Runs the stored procedures for relay records: delete, filtered list, full update,
 * name-uniqueness check and address check, most with both a blocking and an async form. Each
 * method builds its command inside a delegate and hands it to ExecuteCode or ExecuteCodeAsync,
 * which runs it. The delegate then executes the procedure, writes a debug log line and returns any
 * result. The command variable is declared outside the delegate so the catch block can pass it to
 * ExecutionExceptionHelper.ParseException and the finally block can dispose it. The `??=`
 * assignment means that if a delegate runs more than once, the command built on its first run is
 * reused.
 */
using Common.Definitions;
using Common.MillenniumNet.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Deletes one relay row by key through the DCDRcdRelays_Delete procedure.
        /// </summary>
        public void DCDRcdRelays_Delete(int ID)
        {
            // Stays null if anything fails before LoadStoredProc returns, so ParseException can
            // receive null and disposal must be null-guarded.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(new(() =>
                 {
                     command ??=
                     this.LoadStoredProc("DCDRcdRelays_Delete")
                     .WithSqlParam("ID", DbType.Int32, ID);

                     // The affected-row count is discarded, so an ID that matches no row still
                     // completes without error here.
                     command.ExecuteNonQuery();

                     this.logger.LogDebug($"DCDRcdRelays_Delete @ID={ID}");
                 }
                ));
            }
            catch (Exception ex)
            {
                // Rethrows whatever ParseException builds from the command and the original
                // exception, so callers see that exception rather than the raw one.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on success and failure alike, releasing the command once ExecuteCode has
                // returned or thrown.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of the delete; the same token is passed to ExecuteCodeAsync and to the query
        /// itself, so cancellation can stop either stage.
        /// </summary>
        public async Task DCDRcdRelays_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(new(async () =>
                 {
                     command ??=
                        this.LoadStoredProc("DCDRcdRelays_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                     // ConfigureAwait(false) lets the rest of the delegate resume on any thread,
                     // since nothing after it needs the caller's context.
                     await command.ExecuteNonQueryAsync(ct).ConfigureAwait(continueOnCapturedContext: false);

                     this.logger.LogDebug($"DCDRcdRelays_Delete @ID={ID}");
                 }
                ), ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // DisposeAsync is awaited only when a command was actually created.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// Lists relays through DCDRcdRelays_GetList; every filter is optional, and an omitted one
        /// is sent as a null parameter value. Never returns null.
        /// </summary>
        public IList<DCDRcdRelay> DCDRcdRelays_GetList(int? ID = null, int? OperatorID = null, int? RcdID = null)
        { 
            // Declared outside the reader callback because that callback is what assigns it; it
            // stays null if the callback never runs.
            IList<DCDRcdRelay> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode<IList<DCDRcdRelay>>(new(() =>
                {
                    command ??=
                    this.LoadStoredProc("DCDRcdRelays_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("RcdID", DbType.Int32, RcdID);

                    // SingleResult tells the provider that only the first result set is expected,
                    // so any later sets are not read.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<DCDRcdRelay>((o, r) =>
                        {
                            // Per row, after the standard mapping, ControllerID is copied from the
                            // SiteID column; unboxing with (int) throws if that column holds
                            // DBNull or a non-int value.
                            o.ControllerID = (int)r["SiteID"];
                        });

                    }, System.Data.CommandBehavior.SingleResult);

                    // The logged JSON is empty when result is null, since the null-conditional
                    // call yields null inside the interpolation.
                    this.logger.LogDebug($"DCDRcdRelays_GetList @ID={ID}, @OperatorID={OperatorID}, @RcdID={RcdID}{Environment.NewLine}{result?.ToJson()}");
                    // A null result becomes a new empty list, so callers can enumerate without a
                    // null check.
                    return result ?? new List<DCDRcdRelay>();
                }));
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
        /// Async form of the list query, with the same optional filters, SiteID-to-ControllerID
        /// mapping and empty-list fallback.
        /// </summary>
        public async Task<IList<DCDRcdRelay>> DCDRcdRelays_GetListAsync(int? ID = null, int? OperatorID = null, int? RcdID = null, CancellationToken ct = default)
        {
            IList<DCDRcdRelay> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync<IList<DCDRcdRelay>>(new(async () =>
                 {
                     command ??=
                        this.LoadStoredProc("DCDRcdRelays_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("RcdID", DbType.Int32, RcdID);

                     await command.ExecuteStoredProcAsync(
                         handler =>
                     {
                        result = handler.ReadToList<DCDRcdRelay>((o, r) =>
                        {
                            // Same column copy as the blocking version; keep the two in step if
                            // the column changes.
                            o.ControllerID = (int)r["SiteID"];
                        });
                     }, ct, CommandBehavior.SingleResult).ConfigureAwait(continueOnCapturedContext: false);

                     logger.LogDebug($"DCDRcdRelays_GetListAsync @ID={ID}, @OperatorID={OperatorID}, @RcdID={RcdID}{Environment.NewLine}{result?.ToJson()}");
                     // The collection expression creates a new empty list for the IList return
                     // type.
                     return result ?? [];
                 }
                ), ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal happens after the awaited ExecuteCodeAsync finishes, so the command is
                // not released while the query is still running.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// Overwrites one relay row through DCDRcdRelays_Update, sending every editable field from
        /// the relay object.
        /// </summary>
        public void DCDRcdRelays_Update(DCDRcdRelay relay)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(new(() =>
                 {
                     // Name is capped at parameter size 150. RunCommand is mapped to a number:
                     // true gives 1, while false or null both give 0. The three threat and
                     // access-control flags are sent as booleans.
                     command ??=
                        this.LoadStoredProc("DCDRcdRelays_Update")
                        .WithSqlParam("ID", DbType.Int32, relay.ID)
                        .WithSqlParam("RcdID", DbType.Int32, relay.RcdID)
                        .WithSqlParam("Name", DbType.String, relay.Name, (input) => input.Size = 150)
                        .WithSqlParam("Address", DbType.Byte, relay.Address)
                        .WithSqlParam("Type", DbType.Int16, relay.Type)
                        .WithSqlParam("PulseDuration", DbType.Int16, relay.PulseDuration)
                        .WithSqlParam("DeviceFunction", DbType.Int32, relay.DeviceFunction)
                        .WithSqlParam("Timezone", DbType.Int32, relay.Timezone)
                        .WithSqlParam("RunCommand", DbType.Int16, relay.RunCommand == true ? 1 : 0)
                        .WithSqlParam("Commission", DbType.Int16, relay.Commission)
                        .WithSqlParam("Model", DbType.Int16, relay.Model)
                        .WithSqlParam("AutoRestoreThreatLevel", DbType.Boolean, relay.AutoRestoreThreatLevel)
                        .WithSqlParam("RestoreAccessControlFunctionalityOnArmed", DbType.Boolean, relay.RestoreAccessControlFunctionalityOnArmed)
                        .WithSqlParam("MonitorAccessControlReturnToNormalCondition", DbType.Boolean, relay.MonitorAccessControlReturnToNormalCondition);

                     // As with delete, the row count is ignored, so an update that matches no row
                     // is not detected here.
                     command.ExecuteNonQuery(); 

                     // The log line omits the three boolean flags, so their values cannot be read
                     // from these entries.
                     this.logger.LogDebug($"DCDRcdRelays_Update @ID={relay.ID}, @RcdID={relay.RcdID}, @Name={relay.Name}, @Address={relay.Address}, @Type={relay.Type}, @PulseDuration={relay.PulseDuration}, @DeviceFunction={relay.DeviceFunction}, @Timezone={relay.Timezone}, @RunCommand={relay.RunCommand}, @Commission={relay.Commission}, @Model={relay.Model}");
                 }
                ));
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
        /// Async form of the update with the same parameter list; changes to one parameter list
        /// should be mirrored in the other.
        /// </summary>
        public async Task DCDRcdRelays_UpdateAsync(DCDRcdRelay relay, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(new(async () =>
                {
                    command ??=
                        this.LoadStoredProc("DCDRcdRelays_Update")
                        .WithSqlParam("ID", DbType.Int32, relay.ID)
                        .WithSqlParam("RcdID", DbType.Int32, relay.RcdID)
                        .WithSqlParam("Name", DbType.String, relay.Name, (input) => input.Size = 150)
                        .WithSqlParam("Address", DbType.Byte, relay.Address)
                        .WithSqlParam("Type", DbType.Int16, relay.Type)
                        .WithSqlParam("PulseDuration", DbType.Int16, relay.PulseDuration)
                        .WithSqlParam("DeviceFunction", DbType.Int32, relay.DeviceFunction)
                        .WithSqlParam("Timezone", DbType.Int32, relay.Timezone)
                        .WithSqlParam("RunCommand", DbType.Int16, relay.RunCommand == true ? 1 : 0)
                        .WithSqlParam("Commission", DbType.Int16, relay.Commission)
                        .WithSqlParam("Model", DbType.Int16, relay.Model)
                        .WithSqlParam("AutoRestoreThreatLevel", DbType.Boolean, relay.AutoRestoreThreatLevel)
                        .WithSqlParam("RestoreAccessControlFunctionalityOnArmed", DbType.Boolean, relay.RestoreAccessControlFunctionalityOnArmed)
                        .WithSqlParam("MonitorAccessControlReturnToNormalCondition", DbType.Boolean, relay.MonitorAccessControlReturnToNormalCondition);

                     await command.ExecuteNonQueryAsync(ct).ConfigureAwait(continueOnCapturedContext: false);

                     this.logger.LogDebug($"DCDRcdRelays_UpdateAsync @ID={relay.ID}, @RcdID={relay.RcdID}, @Name={relay.Name}, @Address={relay.Address}, @Type={relay.Type}, @PulseDuration={relay.PulseDuration}, @DeviceFunction={relay.DeviceFunction}, @Timezone={relay.Timezone}, @RunCommand={relay.RunCommand}, @Commission={relay.Commission}, @Model={relay.Model}");
                }
                ), ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// Asks DCDRcdRelays_ValidateName whether Name is acceptable; ID is optional and is sent as
        /// null when omitted.
        /// </summary>
        public bool DCDRcdRelays_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode<bool>(new(() =>
                {
                    command ??=
                    this.LoadStoredProc("DCDRcdRelays_ValidateName")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("Name", DbType.String, Name, (input) => input.Size = 150);

                    // The scalar is converted with Convert.ToInt32, and only exactly 1 gives true:
                    // a result of 1 yields true, 0 or 2 yield false, a null object converts to 0
                    // and yields false, and DBNull throws.
                    bool valid = 1 == Convert.ToInt32(command.ExecuteScalar());

                    this.logger.LogDebug($"DCDRcdRelays_ValidateName @Name={Name} @ID={ID} {valid}");                 
                    // The boolean is returned through ExecuteCode, which passes the delegate's
                    // value back to the caller.
                    return valid;
                }
                ));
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
        /// Async form of the name check, with the same rule that only a scalar equal to 1 counts as
        /// valid.
        /// </summary>
        public async Task<bool> DCDRcdRelays_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync<bool>(new(async () =>
                 {
                     command ??=
                        this.LoadStoredProc("DCDRcdRelays_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, (input) => input.Size = 150);

                     // The awaited scalar goes through the same Convert.ToInt32 comparison as the
                     // blocking version.
                     bool valid = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(continueOnCapturedContext: false));

                     this.logger.LogDebug($"DCDRcdRelays_ValidateName @Name={Name} @ID={ID} {valid}");                     
                     return valid;
                 }
                ), ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The await inside the finally block means the task finishes only after the
                // command has been released.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// Asks DCDRcdRelays_ValidateAddress whether Address is acceptable for the given RcdID; ID
        /// is optional and sent as null when omitted. There is no async counterpart.
        /// </summary>
        public bool DCDRcdRelays_ValidateAddress(byte Address,  int RcdID, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode<bool>(new(() =>
                {
                    command ??=
                    this.LoadStoredProc("DCDRcdRelays_ValidateAddress")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("Address", DbType.Byte, Address)
                    .WithSqlParam("RcdID", DbType.Int32, RcdID);

                    // Same conversion rule as the name checks: only a scalar that converts to
                    // exactly 1 returns true.
                    bool valid = 1 == Convert.ToInt32(command.ExecuteScalar());

                    // These log entries appear under the DCDRcdRelays_ValidateName label, so
                    // searching logs for address checks must use that label together with the
                    // @Address field.
                    this.logger.LogDebug($"DCDRcdRelays_ValidateName @Address={Address}, @RcdID={RcdID} @ID={ID} {valid}");                  
                    return valid;
                }
                ));
            }
            catch (Exception ex)
            {
                // Failures are reported through ParseException, the same path every other method
                // in the class uses.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed here whether the check returned or threw.
                command?.Dispose();
            }
        }

    }
}
