/*
 * Runs named stored procedures on the MillenniumNet database through this partial DbContext:
 * deleting time-period tenants, adding, updating, deleting, listing and searching door settings,
 * and generating visitor card numbers, most of them as sync and async pairs. Every method keeps
 * the same shape: a command variable declared before the try, built inside a delegate handed to
 * ExecutionExceptionHelper, executed, logged at debug level only after it succeeds, and disposed
 * in finally. Any failure is passed, together with the command (which may still be null), to
 * ExecutionExceptionHelper.ParseException, and the exception it returns is thrown. The list
 * readers return an empty list instead of null.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.Common.Interfaces;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Access to the MillenniumNet DB.
    /// </summary>
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Calls TimePeriodTenants_Delete with all three ids. When TenantID is omitted the
        /// parameter is added with a null value; what the procedure does with that is decided on
        /// the database side.
        /// </summary>
        public async Task TimePeriodTenants_DeleteAsync(int TimePeriodID, int OperatorID, int? TenantID = null, CancellationToken ct = default)
        {
            // Declared outside the try so that both the catch and the finally can reach the
            // command the delegate built, even though it is assigned inside the lambda.
            IUltraDbCommand command = null;
            try
            {
                // The work runs as a delegate so the helper controls its execution. The token goes
                // both to the helper and to the query itself.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= means that if the helper invokes the delegate more than once, the
                    // first command is reused rather than a second one being created and leaked.
                    command ??= this.LoadStoredProc("TimePeriodTenants_Delete")
                           .WithSqlParam("TimePeriodID", TimePeriodID)
                           .WithSqlParam("OperatorID", OperatorID)
                           .WithSqlParam("TenantID", TenantID);
                    // ConfigureAwait(false) lets the continuation run on any thread, which this
                    // code permits because nothing after the await needs a captured context.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Written only after ExecuteNonQueryAsync returns, so a failed call leaves no
                    // debug line here. A null TenantID prints as an empty value, e.g.
                    // "@TenantID=".
                    logger.LogDebug($"TimePeriodTenants_Delete @TimePeriodID = {TimePeriodID}, @OperatorID = {OperatorID}, @TenantID={TenantID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The command is passed along so the helper can see which procedure and parameters
                // failed. It is null if LoadStoredProc itself threw before the assignment.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The command stays null when the delegate never ran or LoadStoredProc failed, so
                // disposal is guarded. It runs on success and on failure alike.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Inserts the mobile-controlled door settings for fenrivexDoor.DoorID. The parameters for the
        /// "In" temperature checks repeat the plain ones field for field, so a new temperature
        /// setting must be added to both groups here, in FENRIVEXDoors_AddAsync and in both update
        /// methods.
        /// </summary>
        public void FENRIVEXDoors_Add(FENRIVEXDoor fenrivexDoor)
        {
            // Same pattern as the async methods but fully blocking, disposing with Dispose instead
            // of DisposeAsync.
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The parameter order and names must match FENRIVEXDoors_AddAsync and both
                    // update methods. The "In" group repeats the six plain temperature fields one
                    // for one, then BasementEnabled closes the list.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Add")
                            .WithSqlParam("DoorID", fenrivexDoor.DoorID)
                            .WithSqlParam("ProcessingMools", fenrivexDoor.ProcessingMools)
                            .WithSqlParam("HotCommandEnabled", fenrivexDoor.HotCommandEnabled)
                            .WithSqlParam("CommandEnabled", fenrivexDoor.CommandEnabled)
                            .WithSqlParam("AckEnabled", fenrivexDoor.AckEnabled)

                            .WithSqlParam("TempEnabled", fenrivexDoor.TempEnabled)
                            .WithSqlParam("TempInterval", fenrivexDoor.TempInterval)
                            .WithSqlParam("TempDelayInSeconds", fenrivexDoor.TempDelayInSeconds)
                            .WithSqlParam("TempReportEmail", fenrivexDoor.TempReportEmail)
                            .WithSqlParam("TempEmergencyOpen", fenrivexDoor.TempEmergencyOpen)
                            .WithSqlParam("TempReportEnabled", fenrivexDoor.TempReportEnabled)


                            .WithSqlParam("TempEnabledIn", fenrivexDoor.TempEnabledIn)
                            .WithSqlParam("TempIntervalIn", fenrivexDoor.TempIntervalIn)
                            .WithSqlParam("TempDelayInSecondsIn", fenrivexDoor.TempDelayInSecondsIn)
                            .WithSqlParam("TempReportEmailIn", fenrivexDoor.TempReportEmailIn)
                            .WithSqlParam("TempEmergencyOpenIn", fenrivexDoor.TempEmergencyOpenIn)
                            .WithSqlParam("TempReportEnabledIn", fenrivexDoor.TempReportEnabledIn)

                            .WithSqlParam("BasementEnabled", fenrivexDoor.BasementEnabled);
                    // ExecuteNonQuery is used because nothing is read back from the insert, so the
                    // caller gets no new id from this method.
                    command.ExecuteNonQuery();
                    // The debug line records only DoorID and the four command flags. The
                    // temperature and basement values sent above do not appear in the log.
                    logger.LogDebug($"FENRIVEXDoors_Add @DoorID = {fenrivexDoor.DoorID}, @ProcessingMools = {fenrivexDoor.ProcessingMools}, @HotCommandEnabled = {fenrivexDoor.HotCommandEnabled}, @CommandEnabled = {fenrivexDoor.CommandEnabled}, @AckEnabled = {fenrivexDoor.AckEnabled}");
                });
            }
            catch (Exception exception)
            {
                // Rethrows whatever ParseException builds, so callers receive that exception
                // instead of the raw one.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                // Null-conditional disposal covers the case where the command was never created.
                command?.Dispose();
            }
        }

        /// <summary>
        /// This is the async twin of FENRIVEXDoors_Add. It must send the same parameter list, because
        /// both call the same FENRIVEXDoors_Add procedure.
        /// </summary>
        public async Task FENRIVEXDoors_AddAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default)
        {
            // Held outside the lambda for the same reason as in the sync version: the finally
            // block must dispose the command after the awaited helper completes or throws.
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Builds the identical FENRIVEXDoors_Add parameter set as the sync method,
                    // field for field and in the same order.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Add")
                            .WithSqlParam("DoorID", fenrivexDoor.DoorID)
                            .WithSqlParam("ProcessingMools", fenrivexDoor.ProcessingMools)
                            .WithSqlParam("HotCommandEnabled", fenrivexDoor.HotCommandEnabled)
                            .WithSqlParam("CommandEnabled", fenrivexDoor.CommandEnabled)
                            .WithSqlParam("AckEnabled", fenrivexDoor.AckEnabled)

                            .WithSqlParam("TempEnabled", fenrivexDoor.TempEnabled)
                            .WithSqlParam("TempInterval", fenrivexDoor.TempInterval)
                            .WithSqlParam("TempDelayInSeconds", fenrivexDoor.TempDelayInSeconds)
                            .WithSqlParam("TempReportEmail", fenrivexDoor.TempReportEmail)
                            .WithSqlParam("TempEmergencyOpen", fenrivexDoor.TempEmergencyOpen)
                            .WithSqlParam("TempReportEnabled", fenrivexDoor.TempReportEnabled)


                            .WithSqlParam("TempEnabledIn", fenrivexDoor.TempEnabledIn)
                            .WithSqlParam("TempIntervalIn", fenrivexDoor.TempIntervalIn)
                            .WithSqlParam("TempDelayInSecondsIn", fenrivexDoor.TempDelayInSecondsIn)
                            .WithSqlParam("TempReportEmailIn", fenrivexDoor.TempReportEmailIn)
                            .WithSqlParam("TempEmergencyOpenIn", fenrivexDoor.TempEmergencyOpenIn)
                            .WithSqlParam("TempReportEnabledIn", fenrivexDoor.TempReportEnabledIn)

                            .WithSqlParam("BasementEnabled", fenrivexDoor.BasementEnabled);
                    // The cancellation token reaches the database call, so cancelling ends in the
                    // catch block and goes through ParseException like any other failure.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FENRIVEXDoors_Add @DoorID = {fenrivexDoor.DoorID}, @ProcessingMools = {fenrivexDoor.ProcessingMools}, @HotCommandEnabled = {fenrivexDoor.HotCommandEnabled}, @CommandEnabled = {fenrivexDoor.CommandEnabled}, @AckEnabled = {fenrivexDoor.AckEnabled}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaited disposal in finally, so the command is released before the method's task
                // completes, whether it succeeded or threw.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Only DoorID is read from fenrivexDoor, so a partly filled object is enough to delete a door.
        /// </summary>
        public void FENRIVEXDoors_Delete(FENRIVEXDoor fenrivexDoor)
        {
            // Only DoorID is read from fenrivexDoor, so the object itself must not be null even
            // though its other members are ignored.
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // A single parameter, so the procedure identifies the door by DoorID alone.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Delete")
                            .WithSqlParam("DoorID", fenrivexDoor.DoorID);
                    command.ExecuteNonQuery();
                    // Logged after the delete runs. A DoorID with no matching row still reaches
                    // this line, because the affected row count is not checked.
                    logger.LogDebug($"FENRIVEXDoors_Delete @DoorID = {fenrivexDoor.DoorID}");

                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async twin of FENRIVEXDoors_Delete with the same single DoorID parameter and the same
        /// disposal rules.
        /// </summary>
        public async Task FENRIVEXDoors_DeleteAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // As in the sync delete, the ??= reuses the first command if the helper
                    // repeats the delegate.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Delete")
                            .WithSqlParam("DoorID", fenrivexDoor.DoorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FENRIVEXDoors_Delete @DoorID = {fenrivexDoor.DoorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Returns the doors the procedure lists for OperatorID. A null OperatorID is still sent as
        /// a parameter, and its meaning is left to the procedure.
        /// </summary>
        public IList<FENRIVEXDoor> FENRIVEXDoors_GetList(int? OperatorID = null)
        {
            // Declared outside both lambdas so the reader callback can assign it and the outer
            // delegate can log and return it.
            IList<FENRIVEXDoor> result = null;
            IUltraDbCommand command = null;
            try
            {
                // The helper's return value becomes this method's result, so the list leaves
                // through ExecutionExceptionHelper.ExecuteCode.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("FENRIVEXDoors_GetList")
                            .WithSqlParam("OperatorID", OperatorID);
                    // SingleResult asks the reader for the first result set only, so any further
                    // sets the procedure might return are not read.
                    command.ExecuteStoredProc((handler) =>
                    {
                        // ReadToList builds the list, and the per-row callback then adds the one
                        // mapping this code needs.
                        result = handler.ReadToList(delegate (FENRIVEXDoor d, IDataReader r)
                        {
                            // ID is filled from the DoorID column of each row, so ID and DoorID
                            // hold the same value on every returned door.
                            d.ID = r.GetInt32("DoorID");
                        });
                    }, CommandBehavior.SingleResult);
                    // The whole result is serialized to JSON for the debug line, so its cost grows
                    // with the number of rows returned.
                    logger.LogDebug($"FENRIVEXDoors_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // If the callback never assigned result, an empty list is returned, so callers
                    // never receive null.
                    return result ?? new List<FENRIVEXDoor>();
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
        /// Async twin of FENRIVEXDoors_GetList, with the same single result set, DoorID to ID
        /// mapping and empty-list fallback.
        /// </summary>
        public async Task<IList<FENRIVEXDoor>> FENRIVEXDoors_GetListAsync(int? OperatorID = null, CancellationToken ct = default)
        {
            IList<FENRIVEXDoor> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("FENRIVEXDoors_GetList")
                            .WithSqlParam("OperatorID", OperatorID);
                    // The reader callback itself is synchronous, and only the command execution is
                    // awaited with the token.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList(delegate (FENRIVEXDoor d, IDataReader r)
                        {
                            d.ID = r.GetInt32("DoorID");
                        });
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"FENRIVEXDoors_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // The same null check as the sync version, so an unassigned result becomes an
                    // empty list.
                    return result ?? new List<FENRIVEXDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// All three filters are optional in the signature. Each is sent even when null, and the
        /// procedure decides how nulls narrow the search.
        /// </summary>
        public IList<FENRIVEXDoor> FENRIVEXDoors_Search(string TagHash, int? DoorID, ObjectType? objectType)
        {
            IList<FENRIVEXDoor> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The enum is cast to int?, so a value goes to the database as its underlying
                    // integer and a null objectType stays null.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Search")
                            .WithSqlParam("TagHash", TagHash)
                            .WithSqlParam("DoorID", DoorID)
                            .WithSqlParam("ObjectType", (int?)objectType);
                    // Reads a single result set, mapping rows the same way as
                    // FENRIVEXDoors_GetList.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList(delegate (FENRIVEXDoor d, IDataReader r)
                        {
                            d.ID = r.GetInt32("DoorID");
                        });
                    }, CommandBehavior.SingleResult);
                    // Null TagHash and objectType print as "NULL", but a null DoorID prints as
                    // nothing, e.g. "@TagHash=NULL, @DoorID=, @objectType=NULL".
                    logger.LogDebug($"FENRIVEXDoors_Search @TagHash={TagHash ?? "NULL"}, @DoorID={DoorID}, @objectType={objectType?.ToString() ?? "NULL"}{Environment.NewLine}{result?.ToJson()}");
                    // An empty list is returned when nothing was assigned, matching the list
                    // methods above.
                    return result ?? new List<FENRIVEXDoor>();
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
        /// Async twin of FENRIVEXDoors_Search. Its enum parameter is named ObjectType, the same as
        /// its type, but the cast below still applies to the parameter value.
        /// </summary>
        public async Task<IList<FENRIVEXDoor>> FENRIVEXDoors_SearchAsync(string TagHash, int? DoorID, ObjectType? ObjectType, CancellationToken ct = default)
        {
            IList<FENRIVEXDoor> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // (int?)ObjectType converts the parameter's value, so a null filter stays null
                    // as in the sync search.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Search")
                            .WithSqlParam("TagHash", TagHash)
                            .WithSqlParam("DoorID", DoorID)
                            .WithSqlParam("ObjectType", (int?)ObjectType);
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList(delegate (FENRIVEXDoor d, IDataReader r)
                        {
                            d.ID = r.GetInt32("DoorID");
                        });
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    // The log format matches the sync search, including the lower-case @objectType
                    // label.
                    logger.LogDebug($"FENRIVEXDoors_Search @TagHash={TagHash ?? "NULL"}, @DoorID={DoorID}, @objectType={ObjectType?.ToString() ?? "NULL"}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<FENRIVEXDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// This must stay in step with FENRIVEXDoors_Add. The procedures receive the same parameter set,
        /// so a column added to one must be added to both.
        /// </summary>
        public void FENRIVEXDoors_Update(FENRIVEXDoor fenrivexDoor)
        {
            // Same pattern as FENRIVEXDoors_Add, but it calls the update procedure, which finds
            // the row by DoorID.
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The parameter list is the same seventeen values, in the same order, as both
                    // add methods and FENRIVEXDoors_UpdateAsync.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Update")
                    .WithSqlParam("DoorID", fenrivexDoor.DoorID)
                    .WithSqlParam("ProcessingMools", fenrivexDoor.ProcessingMools)
                    .WithSqlParam("HotCommandEnabled", fenrivexDoor.HotCommandEnabled)
                    .WithSqlParam("CommandEnabled", fenrivexDoor.CommandEnabled)
                    .WithSqlParam("AckEnabled", fenrivexDoor.AckEnabled)

                    .WithSqlParam("TempEnabled", fenrivexDoor.TempEnabled)
                    .WithSqlParam("TempInterval", fenrivexDoor.TempInterval)
                    .WithSqlParam("TempDelayInSeconds", fenrivexDoor.TempDelayInSeconds)
                    .WithSqlParam("TempReportEmail", fenrivexDoor.TempReportEmail)
                    .WithSqlParam("TempEmergencyOpen", fenrivexDoor.TempEmergencyOpen)
                    .WithSqlParam("TempReportEnabled", fenrivexDoor.TempReportEnabled)


                    .WithSqlParam("TempEnabledIn", fenrivexDoor.TempEnabledIn)
                    .WithSqlParam("TempIntervalIn", fenrivexDoor.TempIntervalIn)
                    .WithSqlParam("TempDelayInSecondsIn", fenrivexDoor.TempDelayInSecondsIn)
                    .WithSqlParam("TempReportEmailIn", fenrivexDoor.TempReportEmailIn)
                    .WithSqlParam("TempEmergencyOpenIn", fenrivexDoor.TempEmergencyOpenIn)
                    .WithSqlParam("TempReportEnabledIn", fenrivexDoor.TempReportEnabledIn)


                    .WithSqlParam("BasementEnabled", fenrivexDoor.BasementEnabled);
                    // No row count is read, so updating a DoorID that does not exist is not
                    // reported as an error by this method.
                    command.ExecuteNonQuery();
                    // As with the add methods, only DoorID and the four flags are logged, not the
                    // temperature or basement settings.
                    logger.LogDebug($"FENRIVEXDoors_Update @DoorID = {fenrivexDoor.DoorID}, @ProcessingMools = {fenrivexDoor.ProcessingMools}, @HotCommandEnabled = {fenrivexDoor.HotCommandEnabled}, @CommandEnabled = {fenrivexDoor.CommandEnabled}, @AckEnabled = {fenrivexDoor.AckEnabled}");
                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async twin of FENRIVEXDoors_Update. Its parameter list must match the sync version
        /// exactly.
        /// </summary>
        public async Task FENRIVEXDoors_UpdateAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Builds the same parameter set as FENRIVEXDoors_Update, so a change to one
                    // list has to be made in the other as well.
                    command ??= this.LoadStoredProc("FENRIVEXDoors_Update")
                            .WithSqlParam("DoorID", fenrivexDoor.DoorID)
                            .WithSqlParam("ProcessingMools", fenrivexDoor.ProcessingMools)
                            .WithSqlParam("HotCommandEnabled", fenrivexDoor.HotCommandEnabled)
                            .WithSqlParam("CommandEnabled", fenrivexDoor.CommandEnabled)
                            .WithSqlParam("AckEnabled", fenrivexDoor.AckEnabled)

                            .WithSqlParam("TempEnabled", fenrivexDoor.TempEnabled)
                            .WithSqlParam("TempInterval", fenrivexDoor.TempInterval)
                            .WithSqlParam("TempDelayInSeconds", fenrivexDoor.TempDelayInSeconds)
                            .WithSqlParam("TempReportEmail", fenrivexDoor.TempReportEmail)
                            .WithSqlParam("TempEmergencyOpen", fenrivexDoor.TempEmergencyOpen)
                            .WithSqlParam("TempReportEnabled", fenrivexDoor.TempReportEnabled)


                            .WithSqlParam("TempEnabledIn", fenrivexDoor.TempEnabledIn)
                            .WithSqlParam("TempIntervalIn", fenrivexDoor.TempIntervalIn)
                            .WithSqlParam("TempDelayInSecondsIn", fenrivexDoor.TempDelayInSecondsIn)
                            .WithSqlParam("TempReportEmailIn", fenrivexDoor.TempReportEmailIn)
                            .WithSqlParam("TempEmergencyOpenIn", fenrivexDoor.TempEmergencyOpenIn)
                            .WithSqlParam("TempReportEnabledIn", fenrivexDoor.TempReportEnabledIn)

                            .WithSqlParam("BasementEnabled", fenrivexDoor.BasementEnabled);
                    // The token is passed to the query, and a cancellation goes through
                    // ParseException like other failures.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"FENRIVEXDoors_Update @DoorID = {fenrivexDoor.DoorID}, @ProcessingMools = {fenrivexDoor.ProcessingMools}, @HotCommandEnabled = {fenrivexDoor.HotCommandEnabled}, @CommandEnabled = {fenrivexDoor.CommandEnabled}, @AckEnabled = {fenrivexDoor.AckEnabled}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Asks the FenrivexVisitor_GenerateCardNumber procedure for a new visitor card number. The
        /// first column of the first row is the result.
        /// </summary>
        public long FenrivexVisitor_GenerateCardNumber()
        {
            // The only method here that returns a scalar. It has no async twin in this code.
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<long>(this, () =>
                {
                    // A procedure with no parameters, so the whole request is the procedure name.
                    command ??= this.LoadStoredProc("FenrivexVisitor_GenerateCardNumber");
                    // ExecuteScalar yields null when no row comes back and DBNull when the first
                    // column of the first row holds SQL NULL.
                    var res = command.ExecuteScalar();
                    logger.LogDebug($"FenrivexVisitor_GenerateCardNumber{Environment.NewLine}{res}");
                    // Both empty cases become 0, which cannot be told apart from a real card
                    // number of 0. The cast unboxes the value, so the first column must arrive as
                    // a boxed long. A boxed int, for example, throws InvalidCastException and ends
                    // in the catch block.
                    return res is null or DBNull ? default : (long)res;
                });
            }
            catch (Exception e)
            {
                // A failed cast or query is rethrown through ParseException with the command, the
                // same as in the methods above.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposed on every path, including when the helper throws before the command was
                // built.
                command?.Dispose();
            }
        }
    }
}
