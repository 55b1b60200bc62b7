/*
 * Wraps the Mercury input stored procedures for delete, list and update, each with a synchronous
 * and an asynchronous form, on this partial database context. Every method follows one pattern: it
 * declares an IUltraDbCommand before the try block, then builds and runs it inside a delegate
 * passed to ExecutionExceptionHelper. It logs a debug line after the call succeeds and disposes
 * the command in finally. Keeping the command outside the delegate lets the catch block hand it to
 * ParseException and lets finally dispose it. Because it is assigned with ??=, a second run of the
 * delegate reuses the command built on the first run instead of building another one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
   public partial class MillenniumNetContext : Microsoft.EntityFrameworkCore.DbContext, IMillenniumNet, ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates,
        ICardAccessLevels, ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices, IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard,
        IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport,
        IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera,
        ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
    {
        // Deletes one Mercury input by ID through MercuryInputs_Delete and returns nothing. The
        // cancellation token goes both to the helper and to the command execution.
        public async Task MercuryInputs_DeleteAsync(int ID, CancellationToken ct = default)
        {
            // Stays null if the failure happens before LoadStoredProc returns, so the catch and
            // finally blocks must tolerate a null command.
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= assignment builds the command only on the first run of the delegate,
                    // so a repeated run does not leave an earlier command undisposed.
                    command ??= this.LoadStoredProc("MercuryInputs_Delete")
                                .WithSqlParam("ID", ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Reached only after ExecuteNonQueryAsync completes without throwing, so the
                    // log line records successful deletes only.
                    logger.LogDebug($"MercuryInputs_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // ParseException builds the exception that is rethrown, using the command
                // (possibly null) and the logger.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Null check is needed because LoadStoredProc or WithSqlParam may have thrown
                // before command was assigned.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Runs MercuryInputs_GetList with three optional filters and maps the single result set to
        // MercuryInput objects. A null argument is still sent as a parameter, so how nulls are
        // treated is decided by the stored procedure. The method never returns null.
        public IList<MercuryInput> MercuryInputs_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
        {
            // Filled only by the reader callback below, so it stays null if that callback is never
            // invoked.
            IList<MercuryInput>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryInputs_GetList")
                                .WithSqlParam("ID", ID)
                                .WithSqlParam("ControllerID", ControllerID)
                                .WithSqlParam("OperatorID", OperatorID);

                    // CommandBehavior.SingleResult limits reading to the first result set. Any
                    // further sets the procedure returns are not mapped.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<MercuryInput>();
                    }, CommandBehavior.SingleResult);

                    // Logs the filter values and the whole result serialized to JSON, so the log
                    // line grows with the number of rows returned.
                    logger.LogDebug($"MercuryInputs_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Falls back to a new empty list when the callback did not set result, so
                    // callers can enumerate without a null check.
                    return result ?? new List<MercuryInput>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The synchronous path disposes the command synchronously, unlike the async
                // methods, which await DisposeAsync.
                command?.Dispose();
            }
        }

        // Asynchronous counterpart of MercuryInputs_GetList with the same filters, result-set
        // limit and empty-list fallback. The token is passed to both the helper and
        // ExecuteStoredProcAsync, and awaits use ConfigureAwait(false) so continuations do not
        // return to a captured context.
        public async Task<IList<MercuryInput>> MercuryInputs_GetListAsync(int? ID = null, int? ControllerID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            // Assigned inside the reader callback and read after the await, so it must live
            // outside the lambda.
            IList<MercuryInput>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryInputs_GetList")
                                .WithSqlParam("ID", ID)
                                .WithSqlParam("ControllerID", ControllerID)
                                .WithSqlParam("OperatorID", OperatorID);

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<MercuryInput>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"MercuryInputs_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Same guarantee as the synchronous version: an empty list rather than null.
                    return result ?? new List<MercuryInput>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Writes every editable field of the given input through MercuryInputs_Update and returns
        // the same instance it received. Nothing is read back from the procedure, so the returned
        // object holds only what the caller passed in.
        public MercuryInput MercuryInputs_Update(MercuryInput Input)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Name and Description are sized to 150 and Comment to int.MaxValue. MRModelID
                    // is cast to short before binding. This parameter list must stay in step with
                    // the async version below and with the procedure's signature.
                    command ??= this.LoadStoredProc("MercuryInputs_Update")
                                .WithSqlParam("ID", Input.ID)
                                .WithSqlParam("Name", Input.Name, p => p.Size = 150)
                                .WithSqlParam("Description", Input.Description, p => p.Size = 150)
                                .WithSqlParam("OnLine", Input.OnLine)
                                .WithSqlParam("MRModelID", (short)Input.MRModelID)
                                .WithSqlParam("Channel", Input.Channel)
                                .WithSqlParam("Sio", Input.Sio)
                                .WithSqlParam("Number", Input.Number)
                                .WithSqlParam("IsOpen", Input.IsOpen)
                                .WithSqlParam("IsSupervised", Input.IsSupervised)
                                .WithSqlParam("IsLatching", Input.IsLatching)
                                .WithSqlParam("EntryDelay", Input.EntryDelay)
                                .WithSqlParam("Comment", Input.Comment, p => p.Size = int.MaxValue);

                    // Only the success of the call matters here. No row count or output value is
                    // examined.
                    command.ExecuteNonQuery();

                    // Logged after execution, so a failed update produces no debug line here and
                    // is reported through ParseException instead.
                    logger.LogDebug("MercuryInputs_Update " + string.Join(Environment.NewLine, Input.ToJson()));
                    return Input;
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

        // Asynchronous counterpart of MercuryInputs_Update. It binds the same parameters, passes
        // the cancellation token through, and likewise returns the caller's instance unchanged.
        public async Task<MercuryInput> MercuryInputs_UpdateAsync(MercuryInput Input, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Identical parameter set and sizes to the synchronous update. A change to one
                    // must be mirrored in the other.
                    command ??= this.LoadStoredProc("MercuryInputs_Update")
                                .WithSqlParam("ID", Input.ID)
                                .WithSqlParam("Name", Input.Name, p => p.Size = 150)
                                .WithSqlParam("Description", Input.Description, p => p.Size = 150)
                                .WithSqlParam("OnLine", Input.OnLine)
                                .WithSqlParam("MRModelID", (short)Input.MRModelID)
                                .WithSqlParam("Channel", Input.Channel)
                                .WithSqlParam("Sio", Input.Sio)
                                .WithSqlParam("Number", Input.Number)
                                .WithSqlParam("IsOpen", Input.IsOpen)
                                .WithSqlParam("IsSupervised", Input.IsSupervised)
                                .WithSqlParam("IsLatching", Input.IsLatching)
                                .WithSqlParam("EntryDelay", Input.EntryDelay)
                                .WithSqlParam("Comment", Input.Comment, p => p.Size = int.MaxValue);

                    // The token passed here can cancel the running command, in addition to the
                    // token given to the helper.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug("MercuryInputs_Update " + string.Join(Environment.NewLine, Input.ToJson()));
                    return Input;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaits DisposeAsync only when the command was created, matching the null
                // handling in the other async methods.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
