/*
 * Writes a Mercury door's settings to the database through a stored procedure, and asks the
 * database whether a door address is accepted, in both synchronous and asynchronous forms. All
 * three methods follow the same steps. Each builds its stored-procedure command inside a delegate
 * that ExecuteCode or ExecuteCodeAsync runs, executes it, and writes a debug log entry. Any
 * failure is converted through ParseException and rethrown, and the command is disposed in a
 * finally block. The methods share no state, since each keeps its command in a local variable.
 * Before the update is sent, several unset optional links are replaced with -1.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.Common.Interfaces;


namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext,
    GalleLin.DataProvider.Interfaces.IMillenniumNet,
    GalleLin.DataProvider.Interfaces.ICustomerDatabase,
    GalleLin.DataProvider.Interfaces.ICommonDb,
    GalleLin.DataProvider.Interfaces.IGetDbConnection,

    GalleLin.DataProvider.Interfaces.MillenniumNet.ITenants,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevelObjects,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevelThreatLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAcknowledgementTemplates,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmAckMessages,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitions,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmSounds,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyAccessLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllerMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyDeviceMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyMagCardFields,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyReaders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloySchedules,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyTimePeriod,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaderStatus,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaderTemplates,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardAccessLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCustomFieldDatas,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCustomFields,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderDropDownEntities,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderFieldNames,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderImages,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderTemplates,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderTenants,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICards,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardEventExpirations,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewConfig,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewCustomFields,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewLogs,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVCameras,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVSettings,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICustomerOptions,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelsMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsOnControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDeviceMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorAlarms,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorEvents,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorRelayActiveAlarms,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorAlarms,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorCarFloors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorCars,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorEvents,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevators,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDFloors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDHolidaysMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayDevices,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayEvents,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelays,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcds,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSiteEvents,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSites,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodsMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodVacations,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPAreaReaders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPAreas,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPDeviceMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPPanels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPZones,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IEventCategories,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IEventTypes,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IExTasks,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IFavoriteDevices,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMapItemImages,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMapItems,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IGroupObjects,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IGroups,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IHolidayInHolidayLists,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IHolidays,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommands,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IImageVerificationDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevelRights,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IObjects,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IObjectStatuses,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorCommandResult,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorEventFilter,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorEventFilterDetails,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorImageVerificationSettings,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorDeviceTokens,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperators,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorTenants,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IRebuldIndexes,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IReports,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IRMSCardholders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IRoutingTemplates,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IRoutingTemplatesTargets,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoAuditEvent,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoCardMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoDeviceMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoEncoders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoTimePeriods,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IScheduleDevices,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IScheduleParameters,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISchedules,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ISchedulesGrouped,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelAlarmCards,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelCommands,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevels,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItemDays,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItemHolidays,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItems,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriods,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodTenants,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardDeviceMaps,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardEncoders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardLastAlarmTime,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardsMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IFenrivexDoorsByCard,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IUMC,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDashboard,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDashboardCards,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommandGroups,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommandGroupItems,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IReportsScheduled,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitionHotCommands,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelObjectsMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardAccessLevelsMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardDownloadDate,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsRefreshTime,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVisitorsBlocked,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelEventTriggers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSiteElevatorCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderParking,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IParkingGates,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevelReportAllowed,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAutoImportConfig,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IAutoImportFieldsConfig,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCardholders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCameras,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCars,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IVisitorTenants,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IEventColors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IEventColorsDetails,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IIntercom2N,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneConfiguration,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneGateways,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneLocks,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardholders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneEKeyMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneTimePeriod,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ITableauReport,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryCardsOnControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryControllers,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryControllerTypes,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryDeviceMap,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryDoors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryElevatorFloors,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryElevators,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryFloor,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryInputOutputLinks,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryInputs,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryOutputs,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaderCardFormats,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaderTechnologies,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryRegionReaders,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryRegions,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IMercurySetting,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IActiveCards,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDahuaCamera,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoConfiguration,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoHubs,
    GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoLocks,
    GalleLin.DataProvider.Interfaces.MillenniumNet.IDataChart
{

    // Sends every listed property of the given door to the MercuryDoors_Update procedure as one
    // non-query call. Nothing is returned, so the caller learns of success only because no
    // exception is thrown. The door must not be null, because its members are read while the
    // parameters are built.
    public async Task MercuryDoors_UpdateAsync
    (
        MercuryDoor door,
        CancellationToken ct = default
    )
    {
        // Declared outside the try so that the catch and the finally can both reach it. It stays
        // null if building the command throws before the assignment completes.
        IUltraDbCommand command = null;
        try
        {
            // The body is a delegate handed to ExecuteCodeAsync together with ct, so that helper
            // controls how and when the database work runs.
            await this.ExecuteCodeAsync(async () =>
            {
                // The ??= builds the command only on the first run of the delegate. If the
                // delegate runs again, the same command is reused, so no second command is created
                // that the finally would not dispose. RexID, EgressID, SecondaryShuntRelayID and
                // OutReaderID are sent as given only when greater than zero. For example, 0 or -3
                // become -1, while 12 stays 12. AltTenantID uses >= 0 instead, so 0 is sent as 0
                // and only negatives become -1. The other IDs, including the time-period IDs, are
                // sent unchanged. MRModelID is cast to short to match DbType.Int16.
                command ??= this.LoadStoredProc("MercuryDoors_Update")
                .WithSqlParam("ID", DbType.Int32, door.ID)
                .WithSqlParam("Name", DbType.String, door.Name, p => p.Size = 150)
                .WithSqlParam("Description", DbType.String, door.Description, p => p.Size = 150)
                .WithSqlParam("MRModelID", DbType.Int16, (short)door.MRModelID)
                .WithSqlParam("Channel", DbType.Byte, door.Channel)
                .WithSqlParam("Sio", DbType.Byte, door.Sio)
                .WithSqlParam("Number", DbType.Byte, door.Number)
                .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                .WithSqlParam("IsHasRex", DbType.Boolean, door.IsHasRex)
                .WithSqlParam("RexID", DbType.Int32, door.RexID > 0 ? door.RexID : -1)
                .WithSqlParam("RexDisableTimePeriodID", DbType.Int32, door.RexDisableTimePeriodID)
                .WithSqlParam("IsHasEgress", DbType.Boolean, door.IsHasEgress)
                .WithSqlParam("EgressID", DbType.Int32, door.EgressID > 0 ? door.EgressID : -1)
                .WithSqlParam("EgressDisableTimePeriodID", DbType.Int32, door.EgressDisableTimePeriodID)
                .WithSqlParam("UnlockOnRex", DbType.Boolean, door.UnlockOnRex)
                .WithSqlParam("ReLockAfterOpen", DbType.Boolean, door.ReLockAfterOpen)
                .WithSqlParam("UnlockTime", DbType.Int16, door.UnlockTime)
                .WithSqlParam("MinimumUnlockTime", DbType.Int16, door.MinimumUnlockTime)
                .WithSqlParam("ShuntTime", DbType.Int16, door.ShuntTime)
                .WithSqlParam("SecondaryShuntTime", DbType.Int16, door.SecondaryShuntTime)
                .WithSqlParam("ContactMonitorID", DbType.Int32, door.ContactMonitorID)
                .WithSqlParam("LockRelayID", DbType.Int32, door.LockRelayID)
                .WithSqlParam("SecondaryShuntRelayID", DbType.Int32, door.SecondaryShuntRelayID > 0 ? door.SecondaryShuntRelayID : -1)
                .WithSqlParam("InReaderID", DbType.Int32, door.InReaderID)
                .WithSqlParam("OutReaderID", DbType.Int32, door.OutReaderID > 0 ? door.OutReaderID : -1)
                .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                .WithSqlParam("FirstManIn", DbType.Boolean, door.FirstManIn)
                .WithSqlParam("Comment", DbType.String, door.Comment, p => p.Size = int.MaxValue)
                .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID >= 0 ? door.AltTenantID : -1)
                .WithSqlParam("ToggleTimePeriodID", DbType.Int32, door.ToggleTimePeriodID);

                // Runs the update with ct. The returned row count is discarded, so an update that
                // changes no row is not treated as an error here.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                // This is logged only after the procedure completes without throwing. The whole
                // door is serialized to JSON, so the entry shows exactly what was sent.
                logger.LogDebug($"MercuryDoors_Update {door.ToJson()}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Any failure is passed to ParseException, whether it comes from building parameters,
            // running the procedure or logging. The exception that ParseException returns is
            // thrown in place of the original, so callers see that converted exception rather than
            // the raw one.
            throw command.ParseException(ex, logger);
        }
        finally
        {
            // Runs on both success and failure. The null check covers the case where the command
            // was never assigned.
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    // Synchronously checks a door address made of controller, model, channel, Sio and number,
    // optionally together with an existing door ID. The result is true only when the procedure's
    // scalar result converts to exactly 1.
    public bool MercuryDoors_ValidateAddress
    (
        int ControllerID,
        MRModel MRModelID,
        byte Channel,
        byte Sio,
        byte Number,
        int? ID = null
    )
    {
        // Kept outside the try for the same reason as in the update method, so the catch and the
        // finally can both use it.
        IUltraDbCommand command = null;
        try
        {
            // The bool computed inside the delegate is returned through ExecuteCode straight to
            // the caller.
            return this.ExecuteCode(() =>
            {
                // Built at most once per call through ??=, even if the delegate runs again. The
                // MRModel enum is cast to short for the Int16 parameter. ID is sent as given, and
                // it is null when the caller omits it.
                command ??= this.LoadStoredProc("MercuryDoors_ValidateAddress")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                    .WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
                    .WithSqlParam("Channel", DbType.Byte, Channel)
                    .WithSqlParam("Sio", DbType.Byte, Sio)
                    .WithSqlParam("Number", DbType.Byte, Number);

                // Convert.ToInt32 turns the scalar into an int, and only an exact 1 counts as
                // valid. A scalar of 1 gives true, while 0 or 2 give false. A null scalar, as when
                // the procedure returns no row, converts to 0 and so also gives false.
                bool result = 1.Equals(Convert.ToInt32(command.ExecuteScalar()));
                // Records every input along with the outcome at debug level before the result is
                // returned.
                logger.LogDebug($"{nameof(MercuryDoors_ValidateAddress)} @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");
                return result;
            });
        }
        catch (Exception ex)
        {
            // Failures are converted by ParseException, as in the update method, and the converted
            // exception replaces the original one.
            throw command.ParseException(ex, logger);
        }
        finally
        {
            // Disposes the command synchronously on both paths. The null-conditional call skips
            // disposal when the command was never built.
            command?.Dispose();
        }
    }
    // Asynchronous form of MercuryDoors_ValidateAddress. It calls the same procedure with the same
    // parameters and applies the same rule that only a scalar of 1 means true. The token ct is
    // passed both to ExecuteCodeAsync and to the query itself.
    public async Task<bool> MercuryDoors_ValidateAddressAsync
    (
        int ControllerID,
        MRModel MRModelID,
        byte Channel,
        byte Sio,
        byte Number,
        int? ID = null,
        CancellationToken ct = default
    )
    {
        // Declared before the try so the catch can pass it to ParseException and the finally can
        // dispose it.
        IUltraDbCommand command = null;
        try
        {
            // The awaited bool from the delegate becomes this method's result. The outer await
            // lets the catch see exceptions thrown inside the delegate.
            return await this.ExecuteCodeAsync(async () =>
            {
                // Must send the same parameters as the synchronous version, so that both methods
                // give the same answer for the same inputs. It is built only on the first run of
                // the delegate.
                command ??= this.LoadStoredProc("MercuryDoors_ValidateAddress")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                    .WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
                    .WithSqlParam("Channel", DbType.Byte, Channel)
                    .WithSqlParam("Sio", DbType.Byte, Sio)
                    .WithSqlParam("Number", DbType.Byte, Number);

                // Awaits the scalar with ct, so cancellation can stop the query while it is
                // running.
                var obj = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                // Uses the same conversion as the synchronous method. For example, an obj of 1
                // gives true, and 0, 2 or null give false.
                bool result = 1.Equals(Convert.ToInt32(obj));
                logger.LogDebug($"{nameof(MercuryDoors_ValidateAddress)} @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");
                return result;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The exception returned by ParseException is thrown in place of the original,
            // matching the other two methods.
            throw command.ParseException(ex, logger);
        }
        finally
        {
            // Disposes asynchronously on both success and failure. It is skipped when the command
            // was never created.
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
