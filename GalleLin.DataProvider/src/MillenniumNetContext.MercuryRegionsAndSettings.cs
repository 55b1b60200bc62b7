/*
 * Runs named stored procedures that check a Mercury region name and read or update Mercury
 * settings, each in a blocking and an awaitable form. Every public method follows one sequence:
 * declare a nullable command local, build and run the command inside a delegate handed to
 * ExecutionExceptionHelper together with this context, log at debug level, and return the result.
 * If anything throws, ParseException turns the failure into the exception that is rethrown, and a
 * finally block disposes the command if one was built. The private _PrepareCommand overloads hold
 * that same load, run, rethrow and dispose sequence for callers that supply their own parameter
 * and execution steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using DataProvider.Interfaces;
using DataProvider.Models;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using GalleLin.Common;
using GalleLin.Common.Cameras.Dahua;
using GalleLin.Common.Cameras.Dahua.Entities;
using GalleLin.Common.Cameras.Dahua.Entities.CameraAlarmEvents;
using GalleLin.Common.Cameras.Dahua.Enums;
using GalleLin.Common.Cameras.Interfaces;
using GalleLin.Common.Cameras.Models;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.Common.Migration;
using GalleLin.Common.Mobile.Models;
using GalleLin.DataProvider.DataLog;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.AccessReport;
using static GalleLin.DataProvider.Models.MillenniumNet.CardholderSearch;
using GalleLin.DataProvider.Models.MillenniumNet.EF;
using GalleLin.DataProvider.Models.MillenniumNet.Models;
using GalleLin.DataProvider.Models.MillenniumNet.MobileLockOne;
using static GalleLin.DataProvider.Models.MillenniumNet.TimePeriod;
using GalleLin.DataProvider.Models.MillenniumNet.VisitorManagement;
using GalleLin.DataProvider.Models.MillenniumNet.Zone;
using CardholderSearchResults = GalleLin.DataProvider.Models.MillenniumNet.CardholderSearchResults;
using ChartResult = GalleLin.DataProvider.Models.MillenniumNet.ChartResult;
using ExportJobAccessDetailItem = GalleLin.DataProvider.Models.MillenniumNet.ExportJobAccessDetailItem;
using ExportJobEventDetailItem = GalleLin.DataProvider.Models.MillenniumNet.ExportJobEventDetailItem;
using FavoriteDevice = GalleLin.DataProvider.Models.MillenniumNet.FavoriteDevice;
using MillenniumNet = GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.Common;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, MillenniumNet.ITenants, MillenniumNet.IAccessLevelObjects, MillenniumNet.IAccessLevels, MillenniumNet.IAccessLevelThreatLevels, MillenniumNet.IAcknowledgementTemplates, MillenniumNet.IAlarmAckMessages, MillenniumNet.IAlarmEventDefinitions, MillenniumNet.IAlarmSounds, MillenniumNet.IAssaAbloyAccessLevels, MillenniumNet.IAssaAbloyCardFormats, MillenniumNet.IAssaAbloyCardMap, MillenniumNet.IAssaAbloyControllerMap, MillenniumNet.IAssaAbloyControllers, MillenniumNet.IAssaAbloyDeviceMaps, MillenniumNet.IAssaAbloyDoors, MillenniumNet.IAssaAbloyMagCardFields, MillenniumNet.IAssaAbloyReaders, MillenniumNet.IAssaAbloySchedules, MillenniumNet.IAssaAbloyTimePeriod, MillenniumNet.IBioEntryReaders, MillenniumNet.IBioEntryReaderStatus, MillenniumNet.IBioEntryReaderTemplates, MillenniumNet.ICardAccessLevels, MillenniumNet.ICardFormats, MillenniumNet.ICardholderCustomFieldDatas, MillenniumNet.ICardholderCustomFields, MillenniumNet.ICardholderDropDownEntities, MillenniumNet.ICardholderFieldNames, MillenniumNet.ICardholderImages, MillenniumNet.ICardholders, MillenniumNet.ICardholderTemplates, MillenniumNet.ICardholderTenants, MillenniumNet.ICards, MillenniumNet.ICardEventExpirations, MillenniumNet.ICardsViewConfig, MillenniumNet.ICardsViewCustomFields, MillenniumNet.ICardsViewLogs, MillenniumNet.ICCTVCameras, MillenniumNet.ICCTVSettings, MillenniumNet.ICustomerOptions, MillenniumNet.IDCDAccessLevelsMaps, MillenniumNet.IDCDCardFormats, MillenniumNet.IDCDCardsOnControllers, MillenniumNet.IDCDDeviceMaps, MillenniumNet.IDCDDoorAlarms, MillenniumNet.IDCDDoorCardFormats, MillenniumNet.IDCDDoorEvents, MillenniumNet.IDCDDoorRelayActiveAlarms, MillenniumNet.IDCDDoors, MillenniumNet.IDCDElevatorAlarms, MillenniumNet.IDCDElevatorCarFloors, MillenniumNet.IDCDElevatorCars, MillenniumNet.IDCDElevatorEvents, MillenniumNet.IDCDElevators, MillenniumNet.IDCDFloors, MillenniumNet.IDCDHolidaysMap, MillenniumNet.IDCDRcdRelayDevices, MillenniumNet.IDCDRcdRelayEvents, MillenniumNet.IDCDRcdRelays, MillenniumNet.IDCDRcds, MillenniumNet.IDCDSiteEvents, MillenniumNet.IDCDSites, MillenniumNet.IDCDTimePeriodsMap, MillenniumNet.IDCDTimePeriodVacations, MillenniumNet.IDMPAreaReaders, MillenniumNet.IDMPAreas, MillenniumNet.IDMPDeviceMap, MillenniumNet.IDMPPanels, MillenniumNet.IDMPZones, MillenniumNet.IEventCategories, MillenniumNet.IEventTypes, MillenniumNet.IExTasks, MillenniumNet.IFavoriteDevices, MillenniumNet.IFloorMapItemImages, MillenniumNet.IFloorMapItems, MillenniumNet.IFloorMaps, MillenniumNet.IGroupObjects, MillenniumNet.IGroups, MillenniumNet.IHolidayInHolidayLists, MillenniumNet.IHolidays, MillenniumNet.IHotCommands, MillenniumNet.IImageVerificationDoors, MillenniumNet.IOperatorLevelRights, MillenniumNet.IObjects, MillenniumNet.IObjectStatuses, MillenniumNet.IOperatorCommandResult, MillenniumNet.IOperatorEventFilter, MillenniumNet.IOperatorEventFilterDetails, MillenniumNet.IOperatorImageVerificationSettings, MillenniumNet.IOperatorDeviceTokens, MillenniumNet.IOperatorLevels, MillenniumNet.IOperators, MillenniumNet.IOperatorTenants, MillenniumNet.IRebuldIndexes, MillenniumNet.IReports, MillenniumNet.IRMSCardholders, MillenniumNet.IRoutingTemplates, MillenniumNet.IRoutingTemplatesTargets, MillenniumNet.ISaltoAuditEvent, MillenniumNet.ISaltoCardMaps, MillenniumNet.ISaltoControllers, MillenniumNet.ISaltoDeviceMap, MillenniumNet.ISaltoDoors, MillenniumNet.ISaltoEncoders, MillenniumNet.ISaltoTimePeriods, MillenniumNet.IScheduleDevices, MillenniumNet.IScheduleParameters, MillenniumNet.ISchedules, MillenniumNet.ISchedulesGrouped, MillenniumNet.IThreatLevelAlarmCards, MillenniumNet.IThreatLevelCommands, MillenniumNet.IThreatLevels, MillenniumNet.ITimePeriodItemDays, MillenniumNet.ITimePeriodItemHolidays, MillenniumNet.ITimePeriodItems, MillenniumNet.ITimePeriods, MillenniumNet.ITimePeriodTenants, MillenniumNet.IVingCardControllers, MillenniumNet.IVingCardDeviceMaps, MillenniumNet.IVingCardDoors, MillenniumNet.IVingCardEncoders, MillenniumNet.IVingCardLastAlarmTime, MillenniumNet.IVingCardsMap, MillenniumNet.IFenrivexDoorsByCard, MillenniumNet.IUMC, MillenniumNet.IDashboard, MillenniumNet.IDashboardCards, MillenniumNet.IHotCommandGroups, MillenniumNet.IHotCommandGroupItems, MillenniumNet.IReportsScheduled, MillenniumNet.IAlarmEventDefinitionHotCommands, MillenniumNet.IDCDAccessLevelObjectsMap, MillenniumNet.IDCDCardAccessLevelsMap, MillenniumNet.IDCDCardDownloadDate, MillenniumNet.IDCDCardsRefreshTime, MillenniumNet.IDCDCardsMap, MillenniumNet.IVisitorsBlocked, MillenniumNet.IThreatLevelEventTriggers, MillenniumNet.IDCDSiteElevatorCardFormats, MillenniumNet.ICardholderParking, MillenniumNet.IParkingGates, MillenniumNet.IOperatorLevelReportAllowed, MillenniumNet.IAutoImportConfig, MillenniumNet.IAutoImportFieldsConfig, MillenniumNet.ICCTVFaceRecCardholders, MillenniumNet.ICCTVFaceRecCameras, MillenniumNet.ICardholderCars, MillenniumNet.IVisitorTenants, MillenniumNet.IEventColors, MillenniumNet.IEventColorsDetails, MillenniumNet.IIntercom2N, MillenniumNet.IMobileLockOneConfiguration, MillenniumNet.IMobileLockOneGateways, MillenniumNet.IMobileLockOneControllers, MillenniumNet.IMobileLockOneLocks, MillenniumNet.IMobileLockOneCardholders, MillenniumNet.IMobileLockOneCardMap, MillenniumNet.IMobileLockOneEKeyMap, MillenniumNet.IMobileLockOneTimePeriod, MillenniumNet.ITableauReport, MillenniumNet.IMercuryCardFormats, MillenniumNet.IMercuryCardsOnControllers, MillenniumNet.IMercuryControllers, MillenniumNet.IMercuryControllerTypes, MillenniumNet.IMercuryDeviceMap, MillenniumNet.IMercuryDoors, MillenniumNet.IMercuryElevatorFloors, MillenniumNet.IMercuryElevators, MillenniumNet.IMercuryFloor, MillenniumNet.IMercuryInputOutputLinks, MillenniumNet.IMercuryInputs, MillenniumNet.IMercuryOutputs, MillenniumNet.IMercuryReaderCardFormats, MillenniumNet.IMercuryReaders, MillenniumNet.IMercuryReaderTechnologies, MillenniumNet.IMercuryRegionReaders, MillenniumNet.IMercuryRegions, MillenniumNet.IMercurySetting, MillenniumNet.IActiveCards, MillenniumNet.IDahuaCamera, MillenniumNet.ILanlatoConfiguration, MillenniumNet.ILanlatoHubs, MillenniumNet.ILanlatoLocks, MillenniumNet.IDataChart
    {
        #region Mercury Region

        /// <summary>
        /// Validates mercury Region Name.
        /// </summary>
        /// <param name="Name">Target region name.</param>
        /// <param name="ID">Target ID to exclude.</param>
        /// <returns>Validation result.</returns>
        public bool MercuryRegions_ValidateName(string Name, int? ID = default)
        {
            // Declared outside the try so that both the catch block, which passes it to
            // ParseException, and the finally block, which disposes it, can reach the command
            // built inside the delegate; it stays null if LoadStoredProc throws before assignment.
            IUltraDbCommand? command = null;
            try
            {
                // The command is built and run inside this delegate rather than before the call,
                // so any failure while building parameters also reaches the catch below.
                var retVal = ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The ??= means that if the delegate runs more than once, the command built on
                    // the first run is reused instead of a second one being created. Only one
                    // instance then exists for the finally block to dispose.
                    command ??= this.LoadStoredProc("MercuryRegions_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // The name counts as valid only when the scalar converts to exactly 1: a
                    // returned 1 gives true, while 0 or 2 give false. A null scalar converts to 0
                    // and so also gives false.
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    // Logs both inputs and the outcome, so a null ID appears as an empty value
                    // after @ID=.
                    logger.LogDebug(
                        $"MercuryRegions_ValidateName @Name={Name} @ID={ID} {result}");
                    // This value becomes the return value of ExecuteCode and is passed straight
                    // back to the caller.
                    return result;
                });

                return retVal;
            }
            catch (Exception e)
            {
                // ParseException gets the command, which may still be null, along with the
                // original exception and the logger. The exception it returns is the one thrown,
                // so callers see that one rather than the raw error.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on both success and failure. The null check covers the case where
                // LoadStoredProc or parameter setup threw before command was assigned.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Validates mercury Region Name.
        /// </summary>
        /// <param name="Name">Target region name.</param>
        /// <param name="ID">Target ID to exclude.</param>
        /// <returns>Validation result.</returns>
        public async Task<bool> MercuryRegions_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            // Same role as in the blocking version: visible to catch and finally, and null if
            // building the command fails.
            IUltraDbCommand? command = null;
            try
            {
                // The token goes to ExecuteCodeAsync as well as to the query, so cancellation can
                // be observed outside the scalar call too.
                var retVal = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same reuse rule as the blocking version: if the async delegate runs again,
                    // the existing command is kept rather than rebuilt.
                    command ??= this.LoadStoredProc("MercuryRegions_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // Same mapping as the blocking version: only a scalar equal to 1 gives true,
                    // and a null scalar becomes 0 and gives false. ConfigureAwait(false) lets the
                    // continuation run without returning to any captured synchronization context.
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug(
                        $"MercuryRegions_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
                // Returns whatever the delegate produced. Cancellation or a database failure never
                // gets here and goes to the catch instead.
                return retVal;
            }
            catch (Exception e)
            {
                // Cancellation exceptions also pass through ParseException, so what the caller
                // finally sees depends on that helper.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The command is only disposed if it was assigned, because building it could have
                // failed before the assignment.
                if (command != null)
                {
                    // Uses the asynchronous dispose so that releasing the command does not block
                    // the calling thread.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion Mercury Region

        #region Mercury Settings

        /// <summary>Retrieves list of mercury settings.</summary>
        public IList<MercurySetting> MercurySettings_GetList(MercuryOption? option = default)
        {
            // Set only from inside the reader callback, so it stays null if that callback never
            // runs.
            IList<MercurySetting>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                // The whole load, execute and log sequence runs inside the helper so that every
                // failure lands in the catch below.
                var retVal = ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // A null option passes a null Name parameter. A value passes its string form.
                    // What the procedure does with a null Name is decided on the database side.
                    command ??= this.LoadStoredProc("MercurySettings_GetList").
                        WithSqlParam("Name", DbType.String, option?.ToString(), p => p.Size = 50);

                    // The callback receives the reader and maps its rows to MercurySetting items.
                    // CommandBehavior.SingleResult tells ADO.NET that only the first result set is
                    // expected.
                    command.ExecuteStoredProc(
                        h => result = h.ReadToList<MercurySetting>(),
                        CommandBehavior.SingleResult
                    );
                    // The result is serialized to JSON only for this debug line. With a null
                    // result the ?. yields null, so nothing is serialized.
                    logger.LogDebug("MercurySettings_GetList @Name=" + option + Environment.NewLine + result?.ToJson());
                    // Returns an empty list instead of null when no rows were mapped, so callers
                    // can enumerate the result without a null check.
                    return result ?? new List<MercurySetting>();
                });
                // Hands back the list produced inside the helper delegate.
                return retVal;
            }
            catch (Exception e)
            {
                // Same translation as elsewhere: the exception returned by ParseException is the
                // one that reaches the caller.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal happens only after the reader callback has finished, because
                // ExecuteStoredProc has already returned by this point.
                command?.Dispose();
            }

        }

        /// <summary>Retrieves list of mercury settings.</summary>
        public async Task<IList<MercurySetting>> MercurySettings_GetListAsync(MercuryOption? option = default, CancellationToken ct = default)
        {
            // Assigned by the async reader callback and read after the await, so it holds the
            // mapped rows once ExecuteStoredProcAsync completes.
            IList<MercurySetting>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                // The token goes to the helper and also to the command execution and row reading
                // inside it.
                var retVal = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same Name parameter rule as the blocking version: a null option sends null,
                    // and a value sends its string form.
                    command ??= this.LoadStoredProc("MercurySettings_GetList")
                        .WithSqlParam("Name", DbType.String, option?.ToString(), p => p.Size = 50);

                    // Reads the rows with ReadToListAsync, which gets the same token, and assigns
                    // them to result inside the callback. The single-result behavior matches the
                    // blocking path.
                    await command.ExecuteStoredProcAsync(
                        async h => result = await h.ReadToListAsync<MercurySetting>(ct: ct),
                        CommandBehavior.SingleResult,
                        ct
                    ).ConfigureAwait(false);
                    // Logs the option and the mapped rows as JSON. A null result logs nothing
                    // after the line break.
                    logger.LogDebug("MercurySettings_GetList @Name=" + option + Environment.NewLine + result?.ToJson());
                    // A null result becomes an empty list, so the async path never returns null
                    // either.
                    return result ?? new List<MercurySetting>();
                }, ct).ConfigureAwait(false);

                return retVal;
            }
            catch (Exception e)
            {
                // The command is passed to ParseException whether or not it was built, so that
                // helper must accept a null command.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is skipped when loading the procedure failed and command was never
                // assigned.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>Update a setting.</summary>
        public void MercurySettings_Update(MercurySetting setting)
        {
            // Kept outside the try so that catch and finally can reach it, as in the other
            // methods.
            IUltraDbCommand? command = null;
            try
            {
                // ExecuteCode is used without a return value here, because the update only reports
                // success or failure through exceptions.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Name is sent as the string form of setting.Name, with the parameter sized to
                    // 50, and Value is sent unchanged. A null setting throws inside the delegate
                    // and is translated in the catch.
                    command ??= this.LoadStoredProc("MercurySettings_Update")
                                                .WithSqlParam("Name", DbType.String, setting.Name.ToString(), p => p.Size = 50)
                        .WithSqlParam("Value", DbType.String, setting.Value);

                    // The affected row count is discarded, so an update that matches no row does
                    // not cause an error here.
                    command.ExecuteNonQuery();
                    // Logs the whole setting as JSON after the update succeeded. A failed update
                    // throws before reaching this line.
                    logger.LogDebug("MercurySettings_GetList " + setting.ToJson());
                });
            }
            catch (Exception e)
            {
                // The returned exception is thrown so that update failures go through the same
                // translation as reads.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Releases the command whether or not the update succeeded.
                command?.Dispose();
            }
        }

        /// <summary>Update a setting.</summary>
        public async Task MercurySettings_UpdateAsync(MercurySetting setting, CancellationToken ct = default)
        {
            // Null until the delegate assigns it, so catch and finally must handle a missing
            // command.
            IUltraDbCommand? command = null;
            try
            {
                // Awaits the helper so that exceptions from the async delegate surface in this
                // method's catch.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same parameter mapping as the blocking update: the string form of the
                    // enum-like Name and the raw Value.
                    command ??= this.LoadStoredProc("MercurySettings_Update")
                                .WithSqlParam("Name", DbType.String, setting.Name.ToString(), p => p.Size = 50)
                        .WithSqlParam("Value", DbType.String, setting.Value);

                    // The affected row count is ignored here as well, and the token lets the
                    // statement be cancelled.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Written only after the update completes without an exception.
                    logger.LogDebug("MercurySettings_GetList " + setting.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Cancellation and database errors both pass through ParseException before
                // reaching the caller.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Avoids disposing a command that was never created.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion Mercury Settings

        #region sharedMethod

        /// <summary>
        /// Prepare stored prc comman with execptition handling
        /// </summary>
        /// <param name="commandName">stored prc comman name</param>
        /// <param name="action">command action</param>
        private void _PrepareCommand(string commandName, Action<IUltraDbCommand> action)
        {
            // The command is created only from commandName with no parameters; the caller's action
            // must add any parameters and execute the command.
            IUltraDbCommand? command = null;
            try
            {
                // Runs the load and the caller's action as one unit, so exceptions from either one
                // reach the catch below.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // If the delegate runs again, the loaded command is reused, so the action may
                    // see a command that already holds parameters from an earlier attempt.
                    command ??= this.LoadStoredProc(commandName);

                    // The action gets the command only for the length of this call. It must not
                    // keep the command or a reader taken from it, because the finally block
                    // disposes it.
                    action(command);
                });
            }
            catch (Exception e)
            {
                // Gives callers of this helper the same exception translation that the public
                // methods use.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command after the action returns or throws.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Prepare stored prc comman with execptition handling
        /// </summary>
        /// <param name="commandName">stored prc comman name</param>
        /// <param name="action">command action</param>
        private T _PrepareCommand<T>(string commandName, Func<IUltraDbCommand, T> action)
        {
            // Same as the void overload, except that the action's return value is passed back
            // through ExecuteCode to the caller.
            IUltraDbCommand? command = null;
            try
            {
                // Returns straight from the helper call, so the finally block still runs after the
                // value has been produced.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Loaded without parameters, as in the other overloads; all configuration is
                    // left to the action.
                    command ??= this.LoadStoredProc(commandName);

                    // The value returned here must not depend on the command staying alive,
                    // because the command is disposed right after.
                    return action(command);
                });
            }
            catch (Exception e)
            {
                // A failure while loading the procedure or inside the action is translated here
                // before rethrowing.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after the return value has been computed, so any reader or lazy sequence
                // tied to the command must already be fully read.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Prepare stored prc comman with execptition handling
        /// </summary>
        /// <param name="commandName">stored prc comman name</param>
        /// <param name="action">command action</param>
        private IList<T> _PrepareCommand<T>(string commandName, Func<IUltraDbCommand, IList<T>> action)
        {
            // This overload is for actions that produce a list of rows; the list must be fully
            // built before the action returns.
            IUltraDbCommand? command = null;
            try
            {
                // The list comes back through ExecuteCode unchanged.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The same reuse rule applies: if the delegate runs again, the existing
                    // command is handed back to the action.
                    command ??= this.LoadStoredProc(commandName);

                    // The action is expected to run the procedure and read every row into the list
                    // before returning.
                    return action(command);
                });
            }
            catch (Exception e)
            {
                // Exceptions from reading rows are translated the same way as exceptions from
                // executing the procedure.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command once the list is complete or the read has failed.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Prepare stored prc comman with execptition handling
        /// </summary>
        /// <param name="commandName">stored prc comman name</param>
        /// <param name="action">command action</param>
        private async Task _PrepareCommand(
            string commandName,
            Func<IUltraDbCommand, Task> action,
            CancellationToken ct = default)
        {
            // Async form of the void helper. The command is assigned inside the delegate and
            // released in finally.
            IUltraDbCommand? command = null;
            try
            {
                // Awaiting the helper keeps exceptions thrown by the action inside this method's
                // try block.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Loads the named procedure without parameters, as the blocking overloads do.
                    command ??= this.LoadStoredProc(commandName);

                    // The action's task is awaited before the delegate ends, so the command stays
                    // undisposed until the action has fully finished.
                    await action(command);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Async failures, including those raised by the action's task, go through
                // ParseException.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Skips disposal when the procedure was never loaded.
                if (command != null)
                {
                    // Disposes asynchronously, in line with the async public methods.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion sharedMethod
    }
}
