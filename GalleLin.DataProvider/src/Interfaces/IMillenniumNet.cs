/*
 * Gathers the many table-by-table data access contracts of the access control database (tenants,
 * cardholders, cards, operators, schedules and the per-vendor controller, door and reader maps)
 * into one `IMillenniumNet` contract. The interface adds no members of its own. Everything a
 * caller can do through it comes from the interfaces it inherits. `MillenniumNetContext`
 * implements this contract, so code that holds an `IMillenniumNet` reaches every table operation
 * through a single object. A new table interface added to the base list must also have all its
 * members implemented on that context, or the project will not compile.
 */
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.UltraDesk;
using GalleLin.DataProvider.UltraDbCommands;

namespace GalleLin.DataProvider.Interfaces
{
    /// <summary>
    /// The body is empty, so the base list alone defines the contract. Removing an interface from
    /// this list removes its members from every caller typed as `IMillenniumNet`, even though the
    /// context class may still implement them. `ICustomerDatabase` is inherited here and is also
    /// listed again on `MillenniumNetContext`. Repeating a base interface like this is legal in C#
    /// and changes nothing.
    /// </summary>
    public interface IMillenniumNet : ICustomerDatabase, ITenants,IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages,
        IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap,
        IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules,
        IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels, ICardFormats,
        ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages,
        ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields,
        ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers,
        IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms,
        IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
        IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders,
        IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages,
        IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors,
        IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails,
        IOperatorImageVerificationSettings,IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders,
        IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors,
        ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards,
        IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants,
        IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard,
        IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands,
        IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked,
        IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig,
        IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants,IEventColors,IEventColorsDetails,
        IIntercom2N, IMobileLockOneConfiguration,IMobileLockOneGateways,IMobileLockOneControllers,IMobileLockOneLocks,IMobileLockOneCardholders,
        IMobileLockOneCardMap,IMobileLockOneEKeyMap,IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers,
        IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor
    , IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies
    , IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks
        ,IDataChart
    {
    }
}
