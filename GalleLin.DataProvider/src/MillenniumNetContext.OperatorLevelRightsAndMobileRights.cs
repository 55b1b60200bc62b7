/*
 * Reads and checks operator-level rights in the customer database by calling stored procedures
 * through the context's IUltraDbCommand extensions, with several operations offered in both a
 * blocking and an awaitable form. Each method that touches the database hands its work as a
 * delegate to ExecutionExceptionHelper. Inside that delegate it builds the command lazily, reads
 * the single result set through a handler callback, writes the outcome to the debug log and
 * returns it. Any exception is passed, together with the command (possibly still null) and the
 * context's logger, to ExecutionExceptionHelper.ParseException, and the exception that call
 * returns is thrown in place of the original. The command is disposed in a finally block on every
 * exit path, and the awaitable forms run the blocking stored-procedure call on a thread-pool
 * thread through Task.Run.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.TableauReport;
using GalleLin.DataProvider.Models.FENRIVEX;
using GalleLin.DataProvider.Models.FENRIVEX.DataChart;
using GalleLin.DataProvider.PostgreSql;
using ITenants = GalleLin.DataProvider.Interfaces.MillenniumNet.ITenants;
using IAccessLevelObjects = GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevelObjects;
using IAccessLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevels;
using IAccessLevelThreatLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.IAccessLevelThreatLevels;
using IAcknowledgementTemplates = GalleLin.DataProvider.Interfaces.MillenniumNet.IAcknowledgementTemplates;
using IAlarmAckMessages = GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmAckMessages;
using IAlarmEventDefinitions = GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitions;
using IAlarmSounds = GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmSounds;
using IAssaAbloyAccessLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyAccessLevels;
using IAssaAbloyCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardFormats;
using IAssaAbloyCardMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyCardMap;
using IAssaAbloyControllerMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllerMap;
using IAssaAbloyControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyControllers;
using IAssaAbloyDeviceMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyDeviceMaps;
using IAssaAbloyDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyDoors;
using IAssaAbloyMagCardFields = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyMagCardFields;
using IAssaAbloyReaders = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyReaders;
using IAssaAbloySchedules = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloySchedules;
using IAssaAbloyTimePeriod = GalleLin.DataProvider.Interfaces.MillenniumNet.IAssaAbloyTimePeriod;
using IBioEntryReaders = GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaders;
using IBioEntryReaderStatus = GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaderStatus;
using IBioEntryReaderTemplates = GalleLin.DataProvider.Interfaces.MillenniumNet.IBioEntryReaderTemplates;
using ICardAccessLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardAccessLevels;
using ICardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardFormats;
using ICardholderCustomFieldDatas = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCustomFieldDatas;
using ICardholderCustomFields = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCustomFields;
using ICardholderDropDownEntities = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderDropDownEntities;
using ICardholderFieldNames = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderFieldNames;
using ICardholderImages = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderImages;
using ICardholders = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholders;
using ICardholderTemplates = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderTemplates;
using ICardholderTenants = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderTenants;
using ICards = GalleLin.DataProvider.Interfaces.MillenniumNet.ICards;
using ICardEventExpirations = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardEventExpirations;
using ICardsViewConfig = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewConfig;
using ICardsViewCustomFields = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewCustomFields;
using ICardsViewLogs = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardsViewLogs;
using ICCTVCameras = GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVCameras;
using ICCTVSettings = GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVSettings;
using ICustomerOptions = GalleLin.DataProvider.Interfaces.MillenniumNet.ICustomerOptions;
using IDCDAccessLevelsMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelsMaps;
using IDCDCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardFormats;
using IDCDCardsOnControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsOnControllers;
using IDCDDeviceMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDeviceMaps;
using IDCDDoorAlarms = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorAlarms;
using IDCDDoorCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorCardFormats;
using IDCDDoorEvents = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorEvents;
using IDCDDoorRelayActiveAlarms = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoorRelayActiveAlarms;
using IDCDDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDDoors;
using IDCDElevatorAlarms = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorAlarms;
using IDCDElevatorCarFloors = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorCarFloors;
using IDCDElevatorCars = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorCars;
using IDCDElevatorEvents = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevatorEvents;
using IDCDElevators = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDElevators;
using IDCDFloors = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDFloors;
using IDCDHolidaysMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDHolidaysMap;
using IDCDRcdRelayDevices = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayDevices;
using IDCDRcdRelayEvents = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelayEvents;
using IDCDRcdRelays = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcdRelays;
using IDCDRcds = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDRcds;
using IDCDSiteEvents = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSiteEvents;
using IDCDSites = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSites;
using IDCDTimePeriodsMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodsMap;
using IDCDTimePeriodVacations = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDTimePeriodVacations;
using IDMPAreaReaders = GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPAreaReaders;
using IDMPAreas = GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPAreas;
using IDMPDeviceMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPDeviceMap;
using IDMPPanels = GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPPanels;
using IDMPZones = GalleLin.DataProvider.Interfaces.MillenniumNet.IDMPZones;
using IEventCategories = GalleLin.DataProvider.Interfaces.MillenniumNet.IEventCategories;
using IEventTypes = GalleLin.DataProvider.Interfaces.MillenniumNet.IEventTypes;
using IExTasks = GalleLin.DataProvider.Interfaces.MillenniumNet.IExTasks;
using IFavoriteDevices = GalleLin.DataProvider.Interfaces.MillenniumNet.IFavoriteDevices;
using IFloorMapItemImages = GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMapItemImages;
using IFloorMapItems = GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMapItems;
using IFloorMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.IFloorMaps;
using IGroupObjects = GalleLin.DataProvider.Interfaces.MillenniumNet.IGroupObjects;
using IGroups = GalleLin.DataProvider.Interfaces.MillenniumNet.IGroups;
using IHolidayInHolidayLists = GalleLin.DataProvider.Interfaces.MillenniumNet.IHolidayInHolidayLists;
using IHolidays = GalleLin.DataProvider.Interfaces.MillenniumNet.IHolidays;
using IHotCommands = GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommands;
using IImageVerificationDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.IImageVerificationDoors;
using IOperatorLevelRights = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevelRights;
using IObjects = GalleLin.DataProvider.Interfaces.MillenniumNet.IObjects;
using IObjectStatuses = GalleLin.DataProvider.Interfaces.MillenniumNet.IObjectStatuses;
using IOperatorCommandResult = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorCommandResult;
using IOperatorEventFilter = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorEventFilter;
using IOperatorEventFilterDetails = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorEventFilterDetails;
using IOperatorImageVerificationSettings = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorImageVerificationSettings;
using IOperatorDeviceTokens = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorDeviceTokens;
using IOperatorLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevels;
using IOperators = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperators;
using IOperatorTenants = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorTenants;
using IRebuldIndexes = GalleLin.DataProvider.Interfaces.MillenniumNet.IRebuldIndexes;
using IReports = GalleLin.DataProvider.Interfaces.MillenniumNet.IReports;
using IRMSCardholders = GalleLin.DataProvider.Interfaces.MillenniumNet.IRMSCardholders;
using IRoutingTemplates = GalleLin.DataProvider.Interfaces.MillenniumNet.IRoutingTemplates;
using IRoutingTemplatesTargets = GalleLin.DataProvider.Interfaces.MillenniumNet.IRoutingTemplatesTargets;
using ISaltoAuditEvent = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoAuditEvent;
using ISaltoCardMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoCardMaps;
using ISaltoControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoControllers;
using ISaltoDeviceMap = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoDeviceMap;
using ISaltoDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoDoors;
using ISaltoEncoders = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoEncoders;
using ISaltoTimePeriods = GalleLin.DataProvider.Interfaces.MillenniumNet.ISaltoTimePeriods;
using IScheduleDevices = GalleLin.DataProvider.Interfaces.MillenniumNet.IScheduleDevices;
using IScheduleParameters = GalleLin.DataProvider.Interfaces.MillenniumNet.IScheduleParameters;
using ISchedules = GalleLin.DataProvider.Interfaces.MillenniumNet.ISchedules;
using ISchedulesGrouped = GalleLin.DataProvider.Interfaces.MillenniumNet.ISchedulesGrouped;
using IThreatLevelAlarmCards= GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelAlarmCards;
using IThreatLevelCommands = GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelCommands;
using IThreatLevels = GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevels;
using ITimePeriodItemDays = GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItemDays;
using ITimePeriodItemHolidays = GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItemHolidays;
using ITimePeriodItems = GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodItems;
using ITimePeriods = GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriods;
using ITimePeriodTenants = GalleLin.DataProvider.Interfaces.MillenniumNet.ITimePeriodTenants;
using IVingCardControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardControllers;
using IVingCardDeviceMaps = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardDeviceMaps;
using IVingCardDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardDoors;
using IVingCardEncoders = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardEncoders;
using IVingCardLastAlarmTime = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardLastAlarmTime;
using IVingCardsMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IVingCardsMap;
using IFenrivexDoorsByCard = GalleLin.DataProvider.Interfaces.MillenniumNet.IFenrivexDoorsByCard;
using IUMC = GalleLin.DataProvider.Interfaces.MillenniumNet.IUMC;
using IDashboard = GalleLin.DataProvider.Interfaces.MillenniumNet.IDashboard;
using IDashboardCards = GalleLin.DataProvider.Interfaces.MillenniumNet.IDashboardCards;
using IHotCommandGroups = GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommandGroups;
using IHotCommandGroupItems = GalleLin.DataProvider.Interfaces.MillenniumNet.IHotCommandGroupItems;
using IReportsScheduled = GalleLin.DataProvider.Interfaces.MillenniumNet.IReportsScheduled;
using IAlarmEventDefinitionHotCommands = GalleLin.DataProvider.Interfaces.MillenniumNet.IAlarmEventDefinitionHotCommands;
using IDCDAccessLevelObjectsMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDAccessLevelObjectsMap;
using IDCDCardAccessLevelsMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardAccessLevelsMap;
using IDCDCardDownloadDate = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardDownloadDate;
using IDCDCardsRefreshTime = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsRefreshTime;
using IDCDCardsMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDCardsMap;
using IVisitorsBlocked = GalleLin.DataProvider.Interfaces.MillenniumNet.IVisitorsBlocked;
using IThreatLevelEventTriggers = GalleLin.DataProvider.Interfaces.MillenniumNet.IThreatLevelEventTriggers;
using IDCDSiteElevatorCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IDCDSiteElevatorCardFormats;
using ICardholderParking = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderParking;
using IParkingGates = GalleLin.DataProvider.Interfaces.MillenniumNet.IParkingGates;
using IOperatorLevelReportAllowed = GalleLin.DataProvider.Interfaces.MillenniumNet.IOperatorLevelReportAllowed;
using IAutoImportConfig = GalleLin.DataProvider.Interfaces.MillenniumNet.IAutoImportConfig;
using IAutoImportFieldsConfig = GalleLin.DataProvider.Interfaces.MillenniumNet.IAutoImportFieldsConfig;
using ICCTVFaceRecCardholders = GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCardholders;
using ICCTVFaceRecCameras = GalleLin.DataProvider.Interfaces.MillenniumNet.ICCTVFaceRecCameras;
using ICardholderCars = GalleLin.DataProvider.Interfaces.MillenniumNet.ICardholderCars;
using IVisitorTenants = GalleLin.DataProvider.Interfaces.MillenniumNet.IVisitorTenants;
using IEventColors = GalleLin.DataProvider.Interfaces.MillenniumNet.IEventColors;
using IEventColorsDetails = GalleLin.DataProvider.Interfaces.MillenniumNet.IEventColorsDetails;
using IIntercom2N = GalleLin.DataProvider.Interfaces.MillenniumNet.IIntercom2N;
using IMobileLockOneConfiguration = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneConfiguration;
using IMobileLockOneGateways = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneGateways;
using IMobileLockOneControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneControllers;
using IMobileLockOneLocks = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneLocks;
using IMobileLockOneCardholders = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardholders;
using IMobileLockOneCardMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneCardMap;
using IMobileLockOneEKeyMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneEKeyMap;
using IMobileLockOneTimePeriod = GalleLin.DataProvider.Interfaces.MillenniumNet.IMobileLockOneTimePeriod;
using ITableauReport = GalleLin.DataProvider.Interfaces.MillenniumNet.ITableauReport;
using IMercuryCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryCardFormats;
using IMercuryCardsOnControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryCardsOnControllers;
using IMercuryControllers = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryControllers;
using IMercuryControllerTypes = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryControllerTypes;
using IMercuryDeviceMap = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryDeviceMap;
using IMercuryDoors = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryDoors;
using IMercuryElevatorFloors = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryElevatorFloors;
using IMercuryElevators = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryElevators;
using IMercuryFloor = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryFloor;
using IMercuryInputOutputLinks = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryInputOutputLinks;
using IMercuryInputs = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryInputs;
using IMercuryOutputs = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryOutputs;
using IMercuryReaderCardFormats = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaderCardFormats;
using IMercuryReaders = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaders;
using IMercuryReaderTechnologies = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryReaderTechnologies;
using IMercuryRegionReaders = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryRegionReaders;
using IMercuryRegions = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercuryRegions;
using IMercurySetting = GalleLin.DataProvider.Interfaces.MillenniumNet.IMercurySetting;
using IActiveCards = GalleLin.DataProvider.Interfaces.MillenniumNet.IActiveCards;
using IDahuaCamera = GalleLin.DataProvider.Interfaces.MillenniumNet.IDahuaCamera;
using ILanlatoConfiguration = GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoConfiguration;
using ILanlatoHubs = GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoHubs;
using ILanlatoLocks = GalleLin.DataProvider.Interfaces.MillenniumNet.ILanlatoLocks;
using IDataChart = GalleLin.DataProvider.Interfaces.MillenniumNet.IDataChart;

namespace GalleLin.DataProvider;

#region DbContext

public partial class MillenniumNetContext: DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection,
    ITenants,
    IAccessLevelObjects,
    IAccessLevels,
    IAccessLevelThreatLevels,
    IAcknowledgementTemplates,
    IAlarmAckMessages,
    IAlarmEventDefinitions,
    IAlarmSounds,
    IAssaAbloyAccessLevels,
    IAssaAbloyCardFormats,
    IAssaAbloyCardMap,
    IAssaAbloyControllerMap,
    IAssaAbloyControllers,
    IAssaAbloyDeviceMaps,
    IAssaAbloyDoors,
    IAssaAbloyMagCardFields,
    IAssaAbloyReaders,
    IAssaAbloySchedules,
    IAssaAbloyTimePeriod,
    IBioEntryReaders,
    IBioEntryReaderStatus,
    IBioEntryReaderTemplates,
    ICardAccessLevels,
    ICardFormats,
    ICardholderCustomFieldDatas,
    ICardholderCustomFields,
    ICardholderDropDownEntities,
    ICardholderFieldNames,
    ICardholderImages,
    ICardholders,
    ICardholderTemplates,
    ICardholderTenants,
    ICards,
    ICardEventExpirations,
    ICardsViewConfig,
    ICardsViewCustomFields,
    ICardsViewLogs,
    ICCTVCameras,
    ICCTVSettings,
    ICustomerOptions,
    IDCDAccessLevelsMaps,
    IDCDCardFormats,
    IDCDCardsOnControllers,
    IDCDDeviceMaps,
    IDCDDoorAlarms,
    IDCDDoorCardFormats,
    IDCDDoorEvents,
    IDCDDoorRelayActiveAlarms,
    IDCDDoors,
    IDCDElevatorAlarms,
    IDCDElevatorCarFloors,
    IDCDElevatorCars,
    IDCDElevatorEvents,
    IDCDElevators,
    IDCDFloors,
    IDCDHolidaysMap,
    IDCDRcdRelayDevices,
    IDCDRcdRelayEvents,
    IDCDRcdRelays,
    IDCDRcds,
    IDCDSiteEvents,
    IDCDSites,
    IDCDTimePeriodsMap,
    IDCDTimePeriodVacations,
    IDMPAreaReaders,
    IDMPAreas,
    IDMPDeviceMap,
    IDMPPanels,
    IDMPZones,
    IEventCategories,
    IEventTypes,
    IExTasks,
    IFavoriteDevices,
    IFloorMapItemImages,
    IFloorMapItems,
    IFloorMaps,
    IGroupObjects,
    IGroups,
    IHolidayInHolidayLists,
    IHolidays,
    IHotCommands,
    IImageVerificationDoors,
    IOperatorLevelRights,
    IObjects,
    IObjectStatuses,
    IOperatorCommandResult,
    IOperatorEventFilter,
    IOperatorEventFilterDetails,
    IOperatorImageVerificationSettings,
    IOperatorDeviceTokens,
    IOperatorLevels,
    IOperators,
    IOperatorTenants,
    IRebuldIndexes,
    IReports,
    IRMSCardholders,
    IRoutingTemplates,
    IRoutingTemplatesTargets,
    ISaltoAuditEvent,
    ISaltoCardMaps,
    ISaltoControllers,
    ISaltoDeviceMap,
    ISaltoDoors,
    ISaltoEncoders,
    ISaltoTimePeriods,
    IScheduleDevices,
    IScheduleParameters,
    ISchedules,
    ISchedulesGrouped,
    IThreatLevelAlarmCards,
    IThreatLevelCommands,
    IThreatLevels,
    ITimePeriodItemDays,
    ITimePeriodItemHolidays,
    ITimePeriodItems,
    ITimePeriods,
    ITimePeriodTenants,
    IVingCardControllers,
    IVingCardDeviceMaps,
    IVingCardDoors,
    IVingCardEncoders,
    IVingCardLastAlarmTime,
    IVingCardsMap,
    IFenrivexDoorsByCard,
    IUMC,
    IDashboard,
    IDashboardCards,
    IHotCommandGroups,
    IHotCommandGroupItems,
    IReportsScheduled,
    IAlarmEventDefinitionHotCommands,
    IDCDAccessLevelObjectsMap,
    IDCDCardAccessLevelsMap,
    IDCDCardDownloadDate,
    IDCDCardsRefreshTime,
    IDCDCardsMap,
    IVisitorsBlocked,
    IThreatLevelEventTriggers,
    IDCDSiteElevatorCardFormats,
    ICardholderParking,
    IParkingGates,
    IOperatorLevelReportAllowed,
    IAutoImportConfig,
    IAutoImportFieldsConfig,
    ICCTVFaceRecCardholders,
    ICCTVFaceRecCameras,
    ICardholderCars,
    IVisitorTenants,
    IEventColors,
    IEventColorsDetails,
    IIntercom2N,
    IMobileLockOneConfiguration,
    IMobileLockOneGateways,
    IMobileLockOneControllers,
    IMobileLockOneLocks,
    IMobileLockOneCardholders,
    IMobileLockOneCardMap,
    IMobileLockOneEKeyMap ,
    IMobileLockOneTimePeriod,
    ITableauReport,
    IMercuryCardFormats,
    IMercuryCardsOnControllers,
    IMercuryControllers,
    IMercuryControllerTypes,
    IMercuryDeviceMap,
    IMercuryDoors,
    IMercuryElevatorFloors,
    IMercuryElevators,
    IMercuryFloor,
    IMercuryInputOutputLinks,
    IMercuryInputs,
    IMercuryOutputs,
    IMercuryReaderCardFormats,
    IMercuryReaders,
    IMercuryReaderTechnologies,
    IMercuryRegionReaders,
    IMercuryRegions,
    IMercurySetting,
    IActiveCards,
    IDahuaCamera,
    ILanlatoConfiguration,
    ILanlatoHubs,
    ILanlatoLocks,
    IDataChart
{
	public async Task OperatorLevelRights_AddAsync(OperatorLevelRight        right,
	                                          CancellationToken ct = default)
	{
		// A using declaration on a null reference is legal C#: disposal is skipped at scope exit
		// when the variable is null. Because a using variable cannot be reassigned, it stays null
		// for the whole method.
		await using var command = null as IUltraDbCommand;

		try
		{
			// The cancellation token goes only to ExecuteCodeAsync; the delegate itself does not
			// read it.
			await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
			                                                      {
				                                                      return Task.CompletedTask;
			                                                      }, ct);
		}
		catch (Exception ex)
		{
			// The command handed to ParseException here is always null, since the using variable
			// above cannot be reassigned.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
	}

	// Runs OperatorLevelRights_CheckDelete for one ID and collects the first column of every
	// returned row as a string. When the procedure returns no rows, the caller gets an empty list
	// rather than null.
	public IList<string> OperatorLevelRights_CheckDelete(int ID)
	{
		// The list is created before the delegate and never reassigned, so it is non-null at both
		// the debug log and the return, and each row adds exactly one entry.
		IList<string>   result  = new List<string>();
		// Declared outside the delegate so that the catch and finally blocks can reach it. It
		// stays null if the failure happens before LoadStoredProc returns, and ParseException and
		// the null-conditional Dispose both allow for that.
		IUltraDbCommand command = null;

		try
		{
			// ExecuteCode receives this context and the work as a delegate, and whatever it
			// returns is passed straight back to the caller.
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			                                                  {
				                                                  // The null check builds the command only on the
				                                                  // first run of the delegate. If the helper runs the
				                                                  // delegate more than once, the same command and its
				                                                  // ID parameter are reused instead of being rebuilt.
				                                                  if (command is null)
				                                                  {
					                                                  // LoadStoredProc names the procedure and
					                                                  // WithSqlParam adds ID as an Int32 parameter. The
					                                                  // result of the chained calls is what gets stored in
					                                                  // command and later disposed.
					                                                  command = this.LoadStoredProc("OperatorLevelRights_CheckDelete")
					                                                                .WithSqlParam("ID", DbType.Int32, ID);
				                                                  }

				                                                  // The callback drains the reader row by row.
				                                                  // CommandBehavior.SingleResult is the ADO.NET hint
				                                                  // that only the first result set is wanted, so any
				                                                  // further result sets from the procedure are not
				                                                  // read.
				                                                  command.ExecuteStoredProc((handler) =>
				                                                                            {
					                                                                            // Read advances one row at a time and returns false
					                                                                            // after the last one. With zero rows the loop body
					                                                                            // never runs and the list stays empty.
					                                                                            while (handler.Reader.Read())
					                                                                            {
						                                                                            // The cast expects column 0 to hold a string. Any
						                                                                            // other value, including a database NULL that
						                                                                            // ADO.NET readers return as DBNull, throws
						                                                                            // InvalidCastException, and that exception then
						                                                                            // reaches the catch below.
						                                                                            result.Add((String)handler.Reader[0]);
					                                                                            }
				                                                                            },
				                                                                            CommandBehavior.SingleResult);
				                                                  // Logs the ID and the collected strings serialized
				                                                  // with ToJson. For example, ID 7 with two rows logs
				                                                  // "@ID=7" followed by a JSON array of those two
				                                                  // strings on the next line.
				                                                  logger.LogDebug($"OperatorLevelRights_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");

				                                                  return result;
			                                                  });
		}
		catch (Exception ex)
		{
			// ParseException turns the raw exception into the one thrown to the caller, using the
			// command for context when it exists and the logger for recording.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Runs on success and on failure alike, so a command built before an exception is
			// still disposed.
			command?.Dispose();
		}
	}

	// Same procedure, parameter and result shape as OperatorLevelRights_CheckDelete. The blocking
	// reader loop is wrapped in Task.Run so that the awaiting caller's thread is not held while
	// the query runs.
	public async Task<IList<string>> OperatorLevelRights_CheckDeleteAsync(int ID,
	                                                                       CancellationToken ct = default)
	{
		// Created up front and only appended to, so the awaited result is never null.
		IList<string>   result  = new List<string>();
		IUltraDbCommand command = null;

		try
		{
			// The token is forwarded to ExecuteCodeAsync only. Neither Task.Run nor the command
			// receives it, so the work already inside the delegate does not observe cancellation.
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
				                                                             Task.Run(() =>
				                                                                      {
					                                                                      // As in the blocking form, the command is built once
					                                                                      // and reused if the helper invokes the delegate
					                                                                      // again.
					                                                                      if (command is null)
					                                                                      {
						                                                                      command = this.LoadStoredProc("OperatorLevelRights_CheckDelete")
						                                                                                    .WithSqlParam("ID", DbType.Int32, ID);
					                                                                      }

					                                                                      // The reader is read to the end with the
					                                                                      // SingleResult hint, so only the first result set is
					                                                                      // consumed.
					                                                                      command.ExecuteStoredProc((handler) =>
					                                                                                                {
						                                                                                                while (handler.Reader.Read())
						                                                                                                {
							                                                                                                // The same string cast as the blocking form: a
							                                                                                                // non-string or NULL first column throws inside
							                                                                                                // Task.Run and surfaces when the task is awaited.
							                                                                                                result.Add((String)handler.Reader[0]);
						                                                                                                }
					                                                                                                },
					                                                                                                CommandBehavior.SingleResult);
					                                                                      logger.LogDebug($"OperatorLevelRights_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");

					                                                                      return result;
				                                                                      }), ct);
		}
		catch (Exception ex)
		{
			// Exceptions thrown on the Task.Run thread are rethrown at the await and end up here,
			// where they are converted by ParseException.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Checked for null because the command may never have been created if the failure came
			// first.
			if (command is not null)
			{
				// DisposeAsync is awaited rather than calling Dispose, so disposal can complete
				// asynchronously without blocking the caller.
				await command.DisposeAsync();
			}
		}
	}


	// Lists rights through OperatorLevelRights_GetList and maps each row to OperatorLevelRight.
	// OperatorLevelID defaults to null and is passed as-is, so what a null filter returns is
	// decided by the procedure.
	public IList<OperatorLevelRight> OperatorLevelRights_GetList(Int32? OperatorLevelID = null)
	{
		// Starts null and is set only inside the handler callback, which is why the return below
		// coalesces it.
		IList<OperatorLevelRight> result  = null;
		IUltraDbCommand           command = null;

		try
		{
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			                                                  {
				                                                  // Builds the command on the delegate's first run
				                                                  // only, keeping the single OperatorLevelID parameter
				                                                  // across any repeat runs.
				                                                  if (command is null)
				                                                  {
					                                                  // The nullable Int32 is bound directly as the
					                                                  // OperatorLevelID parameter of type Int32.
					                                                  command = this.LoadStoredProc("OperatorLevelRights_GetList")
					                                                                .WithSqlParam("OperatorLevelID", DbType.Int32, OperatorLevelID);
				                                                  }

				                                                  command.ExecuteStoredProc((handler) =>
				                                                                            {
					                                                                            // ReadToList maps the rows of the current result set
					                                                                            // into OperatorLevelRight instances and replaces any
					                                                                            // earlier value of result.
					                                                                            result = handler.ReadToList<OperatorLevelRight>();
				                                                                            },
				                                                                            CommandBehavior.SingleResult);
				                                                  // Writes the filter value and the full JSON of the
				                                                  // list. A null filter prints as an empty value after
				                                                  // "=".
				                                                  logger.LogDebug($"OperatorLevelRights_GetList @OperatorLevelID={OperatorLevelID}{Environment.NewLine}{result?.ToJson()}");

				                                                  // The coalesce means the delegate always returns a
				                                                  // list. If the callback never ran or ReadToList gave
				                                                  // null, an empty list comes back instead, so callers
				                                                  // need no null check.
				                                                  return result ?? new List<OperatorLevelRight>();
			                                                  });
		}
		catch (Exception ex)
		{
			// Converts and rethrows. The command may be null here if LoadStoredProc itself failed.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Disposes the command on every exit path; the null-conditional call covers a failure
			// before creation.
			command?.Dispose();
		}
	}

	// Awaitable counterpart of OperatorLevelRights_GetList with the same parameter, mapping and
	// empty-list guarantee. The blocking call runs under Task.Run.
	public async Task<IList<OperatorLevelRight>> OperatorLevelRights_GetListAsync(Int32?             OperatorLevelID = null,
	                                                                               CancellationToken ct = default)
	{
		// Assigned only inside the callback; it is null until ReadToList runs.
		IList<OperatorLevelRight> result  = null;
		IUltraDbCommand           command = null;

		try
		{
			// The token reaches only ExecuteCodeAsync. The stored-procedure call inside Task.Run
			// does not check it.
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
				                                                             Task.Run(() =>
				                                                                      {
					                                                                      // Lazily builds the command once per method call,
					                                                                      // the same way as the blocking form.
					                                                                      if (command is null)
					                                                                      {
						                                                                      command = this.LoadStoredProc("OperatorLevelRights_GetList")
						                                                                                    .WithSqlParam("OperatorLevelID", DbType.Int32, OperatorLevelID);
					                                                                      }

					                                                                      command.ExecuteStoredProc((handler) =>
					                                                                                                {
						                                                                                                // Replaces result with the mapped rows of the single
						                                                                                                // result set.
						                                                                                                result = handler.ReadToList<OperatorLevelRight>();
					                                                                                                },
					                                                                                                CommandBehavior.SingleResult);
					                                                                      logger.LogDebug($"OperatorLevelRights_GetList @OperatorLevelID={OperatorLevelID}{Environment.NewLine}{result?.ToJson()}");

					                                                                      // Coalesces to an empty list, so the awaited value
					                                                                      // is never null.
					                                                                      return result ?? new List<OperatorLevelRight>();
				                                                                      }), ct);
		}
		catch (Exception ex)
		{
			// Exceptions from the Task.Run body surface at the await and are converted here.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Skips disposal when the command was never created.
			if (command is not null)
			{
				await command.DisposeAsync();
			}
		}
	}

	public void OperatorLevelRights_Update(OperatorLevelRight right)
	{
		// Like the other null using declarations, disposal is a no-op and the variable stays null,
		// so ParseException always receives a null command.
		using var command = null as IUltraDbCommand;

		try
		{
			ExecutionExceptionHelper.ExecuteCode(this, () =>
			                                           {
				                                           
			                                           });
		}
		catch (Exception ex)
		{
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
	}

	public async Task OperatorLevelRights_UpdateAsync(OperatorLevelRight right,
	                                                  CancellationToken ct = default)
	{
		// The using variable is null and cannot be reassigned, so the await using performs no
		// disposal.
		await using var command = null as IUltraDbCommand;

		try
		{
			await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
			                                                      {
				                                                      return Task.CompletedTask;
			                                                      }, ct);
		}
		catch (Exception ex)
		{
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
	}

	public Rights OperatorLevelRights_Get(int            OperatorID, UIInterface UIInterfaceID)
	{
		// The using variable is never assigned a command, so the catch passes null to
		// ParseException.
		using var command = null as IUltraDbCommand;

		// Captured by the delegate below, which returns this value as the method's result.
		var rights = Rights.ViewControls;
		try
		{
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			                                                      {
				                                                      
                                                                      return rights;
			                                                      });
		}
		catch (Exception ex)
		{
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
	}
	
	public async Task<Rights> OperatorLevelRights_GetAsync(int OperatorID, UIInterface UIInterfaceID,
	                                                       CancellationToken ct = default)
	{
		// The await using variable stays null, so no DisposeAsync call happens at scope exit.
		await using var command = null as IUltraDbCommand;

		var       rights  = Rights.ViewControls;

		try
		{
			// The token is forwarded only to ExecuteCodeAsync, while the delegate runs under
			// Task.Run.
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () =>
				                                                             Task.Run(() =>
				                                                                      {
					                                                                      
					                                                                      return rights;
				                                                                      }), ct);
		}
		catch (Exception ex)
		{
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
	}
	
	// Fetches mobile rights for one operator through OperatorLevelRights_GetList_Mobile. It is
	// keyed by operator ID rather than by operator level ID, and each row is mapped to
	// OperatorLevelRightMobile.
	public IList<OperatorLevelRightMobile> OperatorLevelRights_GetList_Mobile(int OperatorID)
	{
		// Set only by the callback, and null until ReadToList has run.
		IList<OperatorLevelRightMobile> result  = null;
		// Kept outside the delegate so the catch and finally blocks can use it. It is null if
		// creation never happened.
		IUltraDbCommand                 command = null;

		try
		{
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			                                                  {
				                                                  // Builds the command on the first run of the
				                                                  // delegate only, so a repeated run reuses the same
				                                                  // OperatorID parameter.
				                                                  if (command is null)
				                                                  {
					                                                  // Binds OperatorID as an Int32 parameter named
					                                                  // OperatorID on the mobile procedure.
					                                                  command = this.LoadStoredProc("OperatorLevelRights_GetList_Mobile")
					                                                                .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
				                                                  }

				                                                  // Reads only the first result set, as signalled by
				                                                  // CommandBehavior.SingleResult.
				                                                  command.ExecuteStoredProc((handler) =>
				                                                                            {
					                                                                            // Maps every row of that result set into
					                                                                            // OperatorLevelRightMobile and stores the list.
					                                                                            result = handler.ReadToList<OperatorLevelRightMobile>();
				                                                                            },
				                                                                            CommandBehavior.SingleResult);
				                                                  // Logs the operator ID and the serialized result;
				                                                  // with zero rows the JSON is an empty array, or
				                                                  // nothing if result stayed null.
				                                                  logger.LogDebug($"OperatorLevelRights_GetList_Mobile @OperatorLevelID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

				                                                  // Returns an empty list instead of null, so the
				                                                  // delegate's result is always a usable list.
				                                                  return result ?? new List<OperatorLevelRightMobile>();
			                                                  });
		}
		catch (Exception ex)
		{
			// ParseException receives the command, which is null if LoadStoredProc failed,
			// together with the logger, and its returned exception is thrown.
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Disposes the command on both the success path and the failure path; the
			// null-conditional call handles the never-created case.
			command?.Dispose();
		}
	}
}
#endregion
