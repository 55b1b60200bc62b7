/*
 * Fetches the MobileLockOne time-period items for one controller by running a stored procedure
 * with the controller ID and reading its single result set into a list. The work is handed to
 * _PrepareCommand along with the command MobileLockOneTimePeriod_GetToDownloadCmd. Its callback
 * binds the parameter, runs the procedure, and gathers rows in a nested reader callback that
 * writes a local the outer lambda then returns. Input and output are logged at debug level, and
 * callers get an empty list instead of null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Converters;
using GalleLin.DataProvider.Enumerations.MillenniumNet;
using GalleLin.DataProvider.Enumerations.MillenniumNet.Cards;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Sources.MillenniumNet;
using GalleLin.DataProvider.ValueObjects;
using Data = GalleLin.DataProvider.Extensions.Data;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ITenants, IAccessLevelObjects, IAccessLevels,
    IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds,
    IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers,
    IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules,
    IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels,
    ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities,
    ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards,
    ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings,
    ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms,
    IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors,
    IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
    IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations,
    IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices,
    IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands,
    IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter,
    IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants,
    IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps,
    ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters,
    ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays,
    ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders,
    IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, 
    IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, 
    IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig,
    IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N,
    IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap,
    IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers , IMercuryControllers , IMercuryControllerTypes ,
    IMercuryDeviceMap , IMercuryDoors , IMercuryElevatorFloors , IMercuryElevators , IMercuryFloor , IMercuryInputOutputLinks , IMercuryInputs , IMercuryOutputs ,
    IMercuryReaderCardFormats , IMercuryReaders , IMercuryReaderTechnologies , IMercuryRegionReaders , IMercuryRegions , IMercurySetting, IActiveCards,IDahuaCamera
    ,ILanlatoConfiguration,
          ILanlatoHubs,
          ILanlatoLocks, IDataChart
{
    /// <inheritdoc />
    public async Task<IList<MobileLockOneTimePeriodItem>> MobileLockOneTimePeriod_GetToDownload(int controllerID, CancellationToken ct)
    {
        // The controller ID is logged before any database work, so a failing call still leaves a
        // trace of which controller was asked for.
        logger.LogDebug($"{nameof(MobileLockOneTimePeriod_GetToDownload)}({controllerID})");

        return await _PrepareCommand<MobileLockOneTimePeriodItem>(MobileLockOneTimePeriod_GetToDownloadCmd, async c =>
        {
            // Starts as null so the fallback further down can tell whether the reader callback
            // ever assigned a list.
            IList<MobileLockOneTimePeriodItem> result = null;
            // Binds the procedure parameter ControllerID as an Int32 with the value passed in. The
            // name must match the stored procedure's parameter name.
            c.WithSqlParam("ControllerID", DbType.Int32, controllerID, null, false);
            // The rows are read inside this callback rather than returned from it, so the list
            // comes back through the captured local result.
            await c.ExecuteStoredProcAsync(async h =>
            {
                // Maps each row to a MobileLockOneTimePeriodItem, passing null and int.MaxValue
                // through as given. The caller's token can cancel the read, and
                // ConfigureAwait(false) keeps the continuation off any captured synchronization
                // context.
                var returnValue = await h.ReadToListAsync<MobileLockOneTimePeriodItem>(null, int.MaxValue, ct).ConfigureAwait(false);
                // Assigning the captured local is the only way the rows leave the callback.
                // Without it the method would always return an empty list.
                result = returnValue;
            }, CommandBehavior.SingleResult, default);

            // The null-conditional call logs an empty value instead of throwing when no list was
            // produced.
            logger.LogDebug($"{nameof(MobileLockOneTimePeriod_GetToDownload)} => {result?.ToJson()}");
            // If the reader callback never ran or produced null, an empty list is returned, so
            // callers can enumerate the result without a null check.
            return result ?? new List<MobileLockOneTimePeriodItem>();
        }, ct).ConfigureAwait(false);
    }
}
