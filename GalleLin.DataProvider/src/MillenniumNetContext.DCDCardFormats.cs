/*
 * Reads and updates card-format rows by calling the stored procedures DCDCardFormats_GetList,
 * DCDCardFormats_Modify and DCDCardFormats_GetListByDoorID. Each operation has a blocking and an
 * awaitable form that follow the same pattern. The command variable is declared before the try
 * block and built inside a delegate passed to ExecuteCode or ExecuteCodeAsync. The command is then
 * run, and the outcome is written to the shared logger at debug level. Any exception is turned
 * into the one thrown by ExecutionExceptionHelper.ParseException, and the command is disposed in
 * the finally block.
 */
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using Models = GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using System.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, DataProvider.Interfaces.IMillenniumNet
        , ICustomerDatabase, ICommonDb, IGetDbConnection
        , DataProvider.Interfaces.MillenniumNet.ITenants
        , DataProvider.Interfaces.MillenniumNet.IAccessLevelObjects
        , DataProvider.Interfaces.MillenniumNet.IAccessLevels
        , DataProvider.Interfaces.MillenniumNet.IAccessLevelThreatLevels
        , DataProvider.Interfaces.MillenniumNet.IAcknowledgementTemplates
        , DataProvider.Interfaces.MillenniumNet.IAlarmAckMessages
        , DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitions
        , DataProvider.Interfaces.MillenniumNet.IAlarmSounds
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyAccessLevels
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardFormats
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardMap
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllerMap
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllers
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyDeviceMaps
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyDoors
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyMagCardFields
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyReaders
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloySchedules
        , DataProvider.Interfaces.MillenniumNet.IAssaAbloyTimePeriod
        , DataProvider.Interfaces.MillenniumNet.IBioEntryReaders
        , DataProvider.Interfaces.MillenniumNet.IBioEntryReaderStatus
        , DataProvider.Interfaces.MillenniumNet.IBioEntryReaderTemplates
        , DataProvider.Interfaces.MillenniumNet.ICardAccessLevels
        , DataProvider.Interfaces.MillenniumNet.ICardFormats
        , DataProvider.Interfaces.MillenniumNet.ICardholderCustomFieldDatas
        , DataProvider.Interfaces.MillenniumNet.ICardholderCustomFields
        , DataProvider.Interfaces.MillenniumNet.ICardholderDropDownEntities
        , DataProvider.Interfaces.MillenniumNet.ICardholderFieldNames
        , DataProvider.Interfaces.MillenniumNet.ICardholderImages
        , DataProvider.Interfaces.MillenniumNet.ICardholders
        , DataProvider.Interfaces.MillenniumNet.ICardholderTemplates
        , DataProvider.Interfaces.MillenniumNet.ICardholderTenants
        , DataProvider.Interfaces.MillenniumNet.ICards
        , DataProvider.Interfaces.MillenniumNet.ICardEventExpirations
        , DataProvider.Interfaces.MillenniumNet.ICardsViewConfig
        , DataProvider.Interfaces.MillenniumNet.ICardsViewCustomFields
        , DataProvider.Interfaces.MillenniumNet.ICardsViewLogs
        , DataProvider.Interfaces.MillenniumNet.ICCTVCameras
        , DataProvider.Interfaces.MillenniumNet.ICCTVSettings
        , DataProvider.Interfaces.MillenniumNet.ICustomerOptions
        , DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelsMaps
        , DataProvider.Interfaces.MillenniumNet.IDCDCardFormats
        , DataProvider.Interfaces.MillenniumNet.IDCDCardsOnControllers
        , DataProvider.Interfaces.MillenniumNet.IDCDDeviceMaps
        , DataProvider.Interfaces.MillenniumNet.IDCDDoorAlarms
        , DataProvider.Interfaces.MillenniumNet.IDCDDoorCardFormats
        , DataProvider.Interfaces.MillenniumNet.IDCDDoorEvents
        , DataProvider.Interfaces.MillenniumNet.IDCDDoorRelayActiveAlarms
        , DataProvider.Interfaces.MillenniumNet.IDCDDoors
        , DataProvider.Interfaces.MillenniumNet.IDCDElevatorAlarms
        , DataProvider.Interfaces.MillenniumNet.IDCDElevatorCarFloors
        , DataProvider.Interfaces.MillenniumNet.IDCDElevatorCars
        , DataProvider.Interfaces.MillenniumNet.IDCDElevatorEvents
        , DataProvider.Interfaces.MillenniumNet.IDCDElevators
        , DataProvider.Interfaces.MillenniumNet.IDCDFloors
        , DataProvider.Interfaces.MillenniumNet.IDCDHolidaysMap
        , DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayDevices
        , DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayEvents
        , DataProvider.Interfaces.MillenniumNet.IDCDRcdRelays
        , DataProvider.Interfaces.MillenniumNet.IDCDRcds
        , DataProvider.Interfaces.MillenniumNet.IDCDSiteEvents
        , DataProvider.Interfaces.MillenniumNet.IDCDSites
        , DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodsMap
        , DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodVacations
        , DataProvider.Interfaces.MillenniumNet.IDMPAreaReaders
        , DataProvider.Interfaces.MillenniumNet.IDMPAreas
        , DataProvider.Interfaces.MillenniumNet.IDMPDeviceMap
        , DataProvider.Interfaces.MillenniumNet.IDMPPanels
        , DataProvider.Interfaces.MillenniumNet.IDMPZones
        , DataProvider.Interfaces.MillenniumNet.IEventCategories
        , DataProvider.Interfaces.MillenniumNet.IEventTypes
        , DataProvider.Interfaces.MillenniumNet.IExTasks
        , DataProvider.Interfaces.MillenniumNet.IFavoriteDevices
        , DataProvider.Interfaces.MillenniumNet.IFloorMapItemImages
        , DataProvider.Interfaces.MillenniumNet.IFloorMapItems
        , DataProvider.Interfaces.MillenniumNet.IFloorMaps
        , DataProvider.Interfaces.MillenniumNet.IGroupObjects
        , DataProvider.Interfaces.MillenniumNet.IGroups
        , DataProvider.Interfaces.MillenniumNet.IHolidayInHolidayLists
        , DataProvider.Interfaces.MillenniumNet.IHolidays
        , DataProvider.Interfaces.MillenniumNet.IHotCommands
        , DataProvider.Interfaces.MillenniumNet.IImageVerificationDoors
        , DataProvider.Interfaces.MillenniumNet.IOperatorLevelRights
        , DataProvider.Interfaces.MillenniumNet.IObjects
        , DataProvider.Interfaces.MillenniumNet.IObjectStatuses
        , DataProvider.Interfaces.MillenniumNet.IOperatorCommandResult
        , DataProvider.Interfaces.MillenniumNet.IOperatorEventFilter
        , DataProvider.Interfaces.MillenniumNet.IOperatorEventFilterDetails
        , DataProvider.Interfaces.MillenniumNet.IOperatorImageVerificationSettings
        , DataProvider.Interfaces.MillenniumNet.IOperatorDeviceTokens
        , DataProvider.Interfaces.MillenniumNet.IOperatorLevels
        , DataProvider.Interfaces.MillenniumNet.IOperators
        , DataProvider.Interfaces.MillenniumNet.IOperatorTenants
        , DataProvider.Interfaces.MillenniumNet.IRebuldIndexes
        , DataProvider.Interfaces.MillenniumNet.IReports
        , DataProvider.Interfaces.MillenniumNet.IRMSCardholders
        , DataProvider.Interfaces.MillenniumNet.IRoutingTemplates
        , DataProvider.Interfaces.MillenniumNet.IRoutingTemplatesTargets
        , DataProvider.Interfaces.MillenniumNet.ISaltoAuditEvent
        , DataProvider.Interfaces.MillenniumNet.ISaltoCardMaps
        , DataProvider.Interfaces.MillenniumNet.ISaltoControllers
        , DataProvider.Interfaces.MillenniumNet.ISaltoDeviceMap
        , DataProvider.Interfaces.MillenniumNet.ISaltoDoors
        , DataProvider.Interfaces.MillenniumNet.ISaltoEncoders
        , DataProvider.Interfaces.MillenniumNet.ISaltoTimePeriods
        , DataProvider.Interfaces.MillenniumNet.IScheduleDevices
        , DataProvider.Interfaces.MillenniumNet.IScheduleParameters
        , DataProvider.Interfaces.MillenniumNet.ISchedules
        , DataProvider.Interfaces.MillenniumNet.ISchedulesGrouped
        , DataProvider.Interfaces.MillenniumNet.IThreatLevelAlarmCards
        , DataProvider.Interfaces.MillenniumNet.IThreatLevelCommands
        , DataProvider.Interfaces.MillenniumNet.IThreatLevels
        , DataProvider.Interfaces.MillenniumNet.ITimePeriodItemDays
        , DataProvider.Interfaces.MillenniumNet.ITimePeriodItemHolidays
        , DataProvider.Interfaces.MillenniumNet.ITimePeriodItems
        , DataProvider.Interfaces.MillenniumNet.ITimePeriods
        , DataProvider.Interfaces.MillenniumNet.ITimePeriodTenants
        , DataProvider.Interfaces.MillenniumNet.IVingCardControllers
        , DataProvider.Interfaces.MillenniumNet.IVingCardDeviceMaps
        , DataProvider.Interfaces.MillenniumNet.IVingCardDoors
        , DataProvider.Interfaces.MillenniumNet.IVingCardEncoders
        , DataProvider.Interfaces.MillenniumNet.IVingCardLastAlarmTime
        , DataProvider.Interfaces.MillenniumNet.IVingCardsMap
        , DataProvider.Interfaces.MillenniumNet.IFenrivexDoorsByCard
        , DataProvider.Interfaces.MillenniumNet.IUMC
        , DataProvider.Interfaces.MillenniumNet.IDashboard
        , DataProvider.Interfaces.MillenniumNet.IDashboardCards
        , DataProvider.Interfaces.MillenniumNet.IHotCommandGroups
        , DataProvider.Interfaces.MillenniumNet.IHotCommandGroupItems
        , DataProvider.Interfaces.MillenniumNet.IReportsScheduled
        , DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitionHotCommands
        , DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelObjectsMap
        , DataProvider.Interfaces.MillenniumNet.IDCDCardAccessLevelsMap
        , DataProvider.Interfaces.MillenniumNet.IDCDCardDownloadDate
        , DataProvider.Interfaces.MillenniumNet.IDCDCardsRefreshTime
        , DataProvider.Interfaces.MillenniumNet.IDCDCardsMap
        , DataProvider.Interfaces.MillenniumNet.IVisitorsBlocked
        , DataProvider.Interfaces.MillenniumNet.IThreatLevelEventTriggers
        , DataProvider.Interfaces.MillenniumNet.IDCDSiteElevatorCardFormats
        , DataProvider.Interfaces.MillenniumNet.ICardholderParking
        , DataProvider.Interfaces.MillenniumNet.IParkingGates
        , DataProvider.Interfaces.MillenniumNet.IOperatorLevelReportAllowed
        , DataProvider.Interfaces.MillenniumNet.IAutoImportConfig
        , DataProvider.Interfaces.MillenniumNet.IAutoImportFieldsConfig
        , DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCardholders
        , DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCameras
        , DataProvider.Interfaces.MillenniumNet.ICardholderCars
        , DataProvider.Interfaces.MillenniumNet.IVisitorTenants
        , DataProvider.Interfaces.MillenniumNet.IEventColors
        , DataProvider.Interfaces.MillenniumNet.IEventColorsDetails
        , DataProvider.Interfaces.MillenniumNet.IIntercom2N
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneConfiguration
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneGateways
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneControllers
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneLocks
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardholders
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardMap
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneEKeyMap
        , DataProvider.Interfaces.MillenniumNet.IMobileLockOneTimePeriod
        , DataProvider.Interfaces.MillenniumNet.ITableauReport
        , DataProvider.Interfaces.MillenniumNet.IMercuryCardFormats
        , DataProvider.Interfaces.MillenniumNet.IMercuryCardsOnControllers
        , DataProvider.Interfaces.MillenniumNet.IMercuryControllers
        , DataProvider.Interfaces.MillenniumNet.IMercuryControllerTypes
        , DataProvider.Interfaces.MillenniumNet.IMercuryDeviceMap
        , DataProvider.Interfaces.MillenniumNet.IMercuryDoors
        , DataProvider.Interfaces.MillenniumNet.IMercuryElevatorFloors
        , DataProvider.Interfaces.MillenniumNet.IMercuryElevators
        , DataProvider.Interfaces.MillenniumNet.IMercuryFloor
        , DataProvider.Interfaces.MillenniumNet.IMercuryInputOutputLinks
        , DataProvider.Interfaces.MillenniumNet.IMercuryInputs
        , DataProvider.Interfaces.MillenniumNet.IMercuryOutputs
        , DataProvider.Interfaces.MillenniumNet.IMercuryReaderCardFormats
        , DataProvider.Interfaces.MillenniumNet.IMercuryReaders
        , DataProvider.Interfaces.MillenniumNet.IMercuryReaderTechnologies
        , DataProvider.Interfaces.MillenniumNet.IMercuryRegionReaders
        , DataProvider.Interfaces.MillenniumNet.IMercuryRegions
        , DataProvider.Interfaces.MillenniumNet.IMercurySetting
        , DataProvider.Interfaces.MillenniumNet.IActiveCards
        , DataProvider.Interfaces.MillenniumNet.IDahuaCamera
        , DataProvider.Interfaces.MillenniumNet.ILanlatoConfiguration
        , DataProvider.Interfaces.MillenniumNet.ILanlatoHubs
        , DataProvider.Interfaces.MillenniumNet.ILanlatoLocks
        , DataProvider.Interfaces.MillenniumNet.IDataChart
    {
        #region DCDCardFormats_GetList
        // Returns the card formats produced by DCDCardFormats_GetList, or an empty list instead of
        // null. CardFormatID is passed through as the procedure's only parameter, and a null value
        // is sent as a null Int32 parameter. How the procedure treats a null versus a specific ID
        // is decided in the database, not here.
        public IList<Models.MillenniumNet.DCDCardFormat> DCDCardFormats_GetList(int? CardFormatID = default)
        {
            // Declared outside the delegate so the read callback can assign it and the code after
            // execution can log and return it.
            IList<Models.MillenniumNet.DCDCardFormat> result = default;
            // Kept outside the try block so both the catch and the finally can reach it. It stays
            // null if the failure happens before LoadStoredProc returns.
            IUltraDbCommand command = default;
            try
            {
                // The delegate's return value becomes this method's return value. The try, catch
                // and finally blocks wrap the whole ExecuteCode call rather than the inner steps.
                return this.ExecuteCode(() =>
                {
                    // If ExecuteCode runs the delegate more than once, this check makes later runs
                    // reuse the command built on the first run. That way only one command exists
                    // to dispose in the finally block.
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_GetList")
                            .WithSqlParam("CardFormatID", DbType.Int32, CardFormatID)
                            ;

                    // The callback fills result from the reader. SingleResult is the ADO.NET hint
                    // that only the first result set is expected, so any further sets the
                    // procedure returns are not read.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.DCDCardFormat>();
                    }, CommandBehavior.SingleResult);
                    // Logs the parameter and the rows serialized as JSON. The null-conditional
                    // call keeps a missing list from throwing here, and logging runs only after
                    // the procedure has succeeded.
                    logger.LogDebug($"DCDCardFormats_GetList @CardFormatID={CardFormatID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers always receive a list. For example, if the callback never assigned
                    // result, a new empty list is returned rather than null.
                    return result ?? new List<Models.MillenniumNet.DCDCardFormat>();
                });
            }
            catch (Exception ex)
            {
                // ParseException receives the command, which may be null if LoadStoredProc failed,
                // and returns the exception to throw. The exception that reaches the caller is
                // therefore the one it builds, not necessarily ex.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on success and on failure alike. The null-conditional call covers the case
                // where the command was never created.
                command?.Dispose();
            }
        }
        // Awaitable form of DCDCardFormats_GetList with the same parameter, result and empty-list
        // rule. The token ct is handed both to ExecuteCodeAsync and to the command execution, so
        // cancellation can stop either stage.
        public async Task<IList<Models.MillenniumNet.DCDCardFormat>> DCDCardFormats_GetListAsync(int? CardFormatID = default, CancellationToken ct = default)
        {
            IList<Models.MillenniumNet.DCDCardFormat> result = default;
            IUltraDbCommand command = default;
            try
            {
                // ConfigureAwait(false) is used on every await in this file, so continuations do
                // not return to the caller's synchronization context.
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_GetList")
                            .WithSqlParam("CardFormatID", DbType.Int32, CardFormatID)
                            ;

                    // Awaits the reader with SingleResult and ct. The callback assigns result
                    // before the logging and the null-coalescing return that follow.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.DCDCardFormat>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDCardFormats_GetList @CardFormatID={CardFormatID}{Environment.NewLine}{result?.ToJson()}");
                    // As in the blocking form, a null result becomes a new empty list, so awaiting
                    // callers never receive null.
                    return result ?? new List<Models.MillenniumNet.DCDCardFormat>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same conversion as the blocking form. A cancellation raised through ct also
                // passes through ParseException before reaching the caller.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed asynchronously, and only if it was created. Because this
                // await sits in finally, it runs after both completed and faulted executions.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion
        #region DCDCardFormats_Modify
        // Sends one card format's ID, FacilityIDSize, UserIDSize and CardFormatString to
        // DCDCardFormats_Modify and returns nothing. The rows the procedure changes are decided by
        // the procedure, keyed by the value passed as CardFormatID.
        public void DCDCardFormats_Modify(Models.MillenniumNet.DCDCardFormat CardFormat)
        {
            // Declared outside the try block so ParseException and Dispose can use it. No result
            // variable is needed, since the call only executes.
            IUltraDbCommand command = default;
            try
            {
                // Nothing is returned from the delegate; any failure surfaces through the catch
                // block below.
                this.ExecuteCode(() =>
                {
                    // Reading CardFormat's properties here means a null CardFormat fails before
                    // any command exists. If that exception reaches the catch, command is still
                    // null there.
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_Modify")
                            .WithSqlParam("CardFormatID", DbType.Int32, CardFormat.ID)
                            .WithSqlParam("FacilityIDSize", DbType.Byte, CardFormat.FacilityIDSize)
                            .WithSqlParam("UserIDSize", DbType.Byte, CardFormat.UserIDSize)
                            .WithSqlParam("CardFormatString", DbType.String, CardFormat.CardFormatString, p => p.Size = 256)
                            ;

                    // ExecuteNonQuery discards any rows the procedure returns. Success means only
                    // that no exception was thrown.
                    command.ExecuteNonQuery();
                    // The whole CardFormat object is serialized into the log entry. This line runs
                    // only after the update succeeded, so failed updates are not logged here.
                    logger.LogDebug("DCDCardFormats_Modify " + ObjectExtensions.ToJson(CardFormat));
                });
            }
            catch (Exception ex)
            {
                // The command passed here may be null, and the thrown exception is whatever
                // ParseException returns.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        // Awaitable form of DCDCardFormats_Modify that binds the same four parameters. It also
        // forwards ct to both ExecuteCodeAsync and ExecuteNonQueryAsync.
        public async Task DCDCardFormats_ModifyAsync(Models.MillenniumNet.DCDCardFormat CardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                // The awaited delegate has no result, so the returned Task completes once the
                // update, logging and disposal are done.
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_Modify")
                            .WithSqlParam("CardFormatID", DbType.Int32, CardFormat.ID)
                            .WithSqlParam("FacilityIDSize", DbType.Byte, CardFormat.FacilityIDSize)
                            .WithSqlParam("UserIDSize", DbType.Byte, CardFormat.UserIDSize)
                            .WithSqlParam("CardFormatString", DbType.String, CardFormat.CardFormatString, p => p.Size = 256)
                            ;

                    // Cancellation through ct can end the call here. The resulting exception then
                    // goes through the catch and ParseException like any other failure.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDCardFormats_Modify " + ObjectExtensions.ToJson(CardFormat));
                }, ct).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The async form disposes with DisposeAsync, and only when the command was
                // actually built.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion
        #region DCDCardFormats_GetListByDoorID
        // Returns the DCDCardFormatByDevice rows produced by DCDCardFormats_GetListByDoorID for
        // DoorID, or an empty list. A null DoorID is passed to the procedure as a null Int32
        // parameter.
        public IList<Models.MillenniumNet.DCDCardFormatByDevice> DCDCardFormats_GetListByDoorID(int? DoorID = default)
        {
            IList<Models.MillenniumNet.DCDCardFormatByDevice> result = default;
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // The command is built once per call and bound to the single DoorID parameter.
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_GetListByDoorID")
                            .WithSqlParam("DoorID", DbType.Int32, DoorID)
                            ;

                    // Only the first result set is read into the DCDCardFormatByDevice list.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult);
                    // Both the door ID and the returned rows are written to the debug log after a
                    // successful read.
                    logger.LogDebug($"DCDCardFormats_GetListByDoorID @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    // An unassigned result is replaced by an empty list, so callers can iterate
                    // the returned value without a null check.
                    return result ?? new List<Models.MillenniumNet.DCDCardFormatByDevice>();
                });
            }
            catch (Exception ex)
            {
                // Failures from building or running the command are rethrown in the form returned
                // by ParseException.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed whether the read succeeded or failed, provided it was
                // created.
                command?.Dispose();
            }
        }
        // Awaitable form of DCDCardFormats_GetListByDoorID with the same DoorID handling and
        // empty-list rule. It adds ct for cancellation of both ExecuteCodeAsync and the reader.
        public async Task<IList<Models.MillenniumNet.DCDCardFormatByDevice>> DCDCardFormats_GetListByDoorIDAsync(int? DoorID = default, CancellationToken ct = default)
        {
            IList<Models.MillenniumNet.DCDCardFormatByDevice> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command is null)
                        command = this.LoadStoredProc("DCDCardFormats_GetListByDoorID")
                            .WithSqlParam("DoorID", DbType.Int32, DoorID)
                            ;

                    // The callback assigns result synchronously inside the awaited read, before
                    // control returns to the logging and return steps.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDCardFormats_GetListByDoorID @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Models.MillenniumNet.DCDCardFormatByDevice>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The conversion here matches the blocking form, including for cancellation.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Async disposal in finally releases the command after completion, failure or
                // cancellation.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion
    }
}
