/*
 * Lists the kinds of window that can be opened and ties most of them to a routed command name
 * through the RoutedCommand attribute, so each value carries both a number and the command string
 * that opens it. A few members also carry a System.ComponentModel.Description as a readable
 * caption. Members without RoutedCommand (Undefined, EventDetail, AlarmInfo, the three dashboard
 * sub-kinds and ImageVerificationPanel) have no command string attached here. The numbers are
 * written out by hand and are not contiguous, and some command strings repeat, so neither the
 * position nor the command name alone identifies a member.
 */
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.Models
{
    public enum OpenedWindowTypes
    {
        /// <summary>
        /// Zero is default(OpenedWindowTypes), so an unset field reads as Undefined; None below is
        /// an alias with the same value, and Enum.ToString on 0 may give either name.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Command strings are chosen independently of member names, e.g. Tenant maps to
        /// "OpenTenantsSettings" and Reports to "OpenCardholderReports", so renaming a member
        /// leaves its command unchanged, and a lookup by command must read the attribute value, not
        /// the member name.
        /// </summary>
        [RoutedCommand("OpenHistoricalLog")] HistoricalLog = 1,
        [RoutedCommand("OpenTenantsSettings")]  Tenant = 2,
        [RoutedCommand("OpenCardholderReports")]  Reports = 3,
        [RoutedCommand("OpenGroupsSettings")]  Groups = 4,
        [RoutedCommand("OpenAccessLevelsSettings")]  AccessLevel = 5,
        
        [RoutedCommand("CardFormats")]  CardFormats = 6,
        [RoutedCommand("OpenDeviceMap")]  DeviceMap = 7,
        /// <summary>
        /// Jumps from 7 to 9; no member has the value 8, so casting 8 to this enum gives an unnamed
        /// value that Enum.IsDefined rejects.
        /// </summary>
        [RoutedCommand("OpenTimePeriodsSettings")]  TimePeriods = 9,
        [RoutedCommand("CardholdersSearch")]  CardholderSearch = 10,
        [RoutedCommand("Cardholders")]  Cardholders = 11,
        [RoutedCommand("OpenCustomerSettings")]  CustomerSettings = 12,
        [RoutedCommand("NewEventMessage")]  NewEventMessage = 13,
        [RoutedCommand("OperatorControl")]  OperatorControl = 14,
        [RoutedCommand("OperatorCommandSchedule")]  OperatorCommandSchedule = 15,
        [RoutedCommand("HotCommands")]  HotCommands = 16,
        [RoutedCommand("OpenAlarmEventDefinition")]  AlarmEventDefinition = 17,
        /// <summary>
        /// EventDetail (18) and AlarmInfo (20) carry no RoutedCommand, so reading the attribute for
        /// them finds nothing, and no command string defined here opens them.
        /// </summary>
        EventDetail = 18,
        [RoutedCommand("EventFilter")]  EventFilter = 19,
        AlarmInfo = 20,
        [RoutedCommand("ImageVerificationSettings")]  ImageVerificationSettings = 21,
        [RoutedCommand("OpenConfigureFavorites")]  FavoritDeviceSettings = 22,       
        [RoutedCommand("OpenFavorites")]  FavoritDevice = 23,
        /// <summary>
        /// 24 is skipped as well: FavoritDevice is 23 and ScheduleReports is 25.
        /// </summary>
        [RoutedCommand("OpenScheduleReports")]  ScheduleReports = 25,
        [RoutedCommand("OpenAlarmExternalCommand")] AlarmExternalCommand = 26,
        [RoutedCommand("OpenFENRIVEXDoors")] FENRIVEXDoors = 27,
        [RoutedCommand("Dashboard")] Dashboard = 28,
        /// <summary>
        /// The three dashboard sub-kinds (29 to 31) have no command of their own; only Dashboard
        /// (28) is tied to "Dashboard".
        /// </summary>
        DashboardControllers = 29,
        DashboardDoors = 30,
        DashboardElevators = 31,
        [RoutedCommand("Visitors")] Visitors = 32,
        [RoutedCommand("OpenCars")] Cars = 33,
        /// <summary>
        /// CCTVLiveView1 to CCTVLiveView4 all use "OpenCctvLiveView", so one command string maps to
        /// four members; turning that command back into a single member needs some other input, and
        /// a first-match search in value order would always return CCTVLiveView1 (34).
        /// </summary>
        [RoutedCommand("OpenCctvLiveView")] CCTVLiveView1 = 34,
        [RoutedCommand("OpenCctvLiveView")] CCTVLiveView2 = 35,
        [RoutedCommand("OpenCctvLiveView")] CCTVLiveView3 = 36,
        [RoutedCommand("OpenCctvLiveView")] CCTVLiveView4 = 37,        
        [RoutedCommand("ControllerOwnerIDSettings")] DCDControllerOwner = 38,
        [RoutedCommand("OpenDCDSitesSettings")] DCDSites = 39,
        [RoutedCommand("OpenDCDDoorsSettings")] DCDDoors = 40,
        [RoutedCommand("OpenDCDElevatorsSettings")] DCDElevators = 41,
        [RoutedCommand("OpenDCDElevatorCarsSettings")] DCDElevatorCars = 42,
        [RoutedCommand("OpenDCDFloorsSettings")] DCDFloors = 43,
        [RoutedCommand("OpenDCDRCDsSettings")] DCDRcds = 44,
        [RoutedCommand("OpenDCDRelaysSettings")] DCDRcdRelays = 45,
        [RoutedCommand("OpenSCUConfigure")] DCDSCUConfigure = 46,
        [RoutedCommand("OpenHolidaysSettings")] Holidays = 47,
        [RoutedCommand("OpenOperators")] Operators = 48,
        [RoutedCommand("OpenThreatLevelEventTriggers")] ThreatLevelEventTriggers = 49,
        [RoutedCommand("OpenThreatLevelAlarmCards")] ThreatLevelAlarmCards = 50,
        [RoutedCommand("OpenThreatLevelsSettings")] ThreatLevelsSettings = 51,
        [RoutedCommand("OpenOperatorEventFilter")] OperatorEventFilters = 52,
        [RoutedCommand("OpenOperatorRights")] OperatorRights = 53,
        [RoutedCommand("OpenRoutingTemplates")] RoutingTemplates = 54,
        [RoutedCommand("OpenAlarmActionMessage")] AlarmActionMessages = 55,
        [RoutedCommand("OpenAcknowledgeComments")] AcknowledgeComments = 56,
        [RoutedCommand("AlarmSounds")] AlarmSounds = 57,
        [RoutedCommand("OpenAcknowledgementTemplate")] AcknowledgementTemplate = 58,
        [RoutedCommand("EventsForCardsExpiration")] EventsForCardsExpiration = 59,
        [RoutedCommand("OperatorDefinedFields")] OperatorDefinedFields = 60,
        [RoutedCommand("DropDownEntries")] DropDownEntries = 61,
        [RoutedCommand("CardholderCustomFields")] CardholderCustomFields = 62,
        [RoutedCommand("OpenEMailSettings")] EMailSettings = 63,
        [RoutedCommand("OpenHisLogSettings")] HisLogSettings = 64,
        [RoutedCommand("OpenCompanyInfoSettings")] CompanyInfo = 65,
        [RoutedCommand("OpenFoldersConfiguration")] FoldersConfiguration = 66,
        [RoutedCommand("LicensingSupport")] LicensingSupport = 67,
        [RoutedCommand("EventGridColors")] EventGridColors = 68,
        [RoutedCommand("CardsViewConfiguration")] CardsViewConfig = 69,
        [RoutedCommand("OpenEndUserPortalRegistration")] EndUserPortalRegistration = 70,
        [RoutedCommand("OperatorGroupedSchedule")] OperatorGroupedSchedule = 71,
        [RoutedCommand("OpenRestartCommunicators")] RestartCommunicators = 72,
        [RoutedCommand("OpenRestartServices")] RestartServices = 73,
        [RoutedCommand("OpenComponentVersions")] ComponentVersions = 74,
        [RoutedCommand("OpenDatabaseBackup")] DatabaseBackup = 75,
        [RoutedCommand("OpenDatabaseRestore")] DatabaseRestore = 76,
        [RoutedCommand("ExportCardholdersData")] CardholdersExport = 77,
        [RoutedCommand("ImportCardholdersData")] CardholdersImport = 78,
        [RoutedCommand("DeleteCardholdersData")] CardholdersDelete = 79,
        [RoutedCommand("CardholderAutoImportConfigure")] AutoImporConfig = 80,
        [RoutedCommand("OpenFloorsMap")] FloorsMap = 81,
        [RoutedCommand("ActiveOperators")] ActiveOperators = 82,
        [RoutedCommand("HotCommandGroups")] HotCommandGroups = 83,
        [RoutedCommand("OpenCctvSettings")] CctvSettings = 84,
        [RoutedCommand("OpenCctvCameras")] CctvCameras = 85,
        [RoutedCommand("OpenMGIClips")] MGIClips = 86,
        [RoutedCommand("OpenMGIRecords")] MGIRecords = 87,
        [RoutedCommand("OpenMgiFaceRecognition")] MgiFaceRecognitionSettings = 88,
        [RoutedCommand("OpenScheduleReportsHistory")] ScheduleReportHistory = 89,
        [RoutedCommand("CustomCardholdersSearchSettings")] CustomCardholdersSearchSettings = 90,
        [RoutedCommand("CardholdersTemplate")] CardholdersTemplate = 91,
        [RoutedCommand("CustomCardholdersSearch")] CustomCardholdersSearch = 92,
        /// <summary>
        /// EventMonitor is the first member with a Description; its caption "Event Monitor" differs
        /// from both the member name and its command "EventsView".
        /// </summary>
        [System.ComponentModel.Description("Event Monitor")]
        [RoutedCommand("EventsView")] EventMonitor = 93,
        /// <summary>
        /// ImageVerificationPanel (94) has no command, unlike ImageVerificationSettings (21).
        /// </summary>
        ImageVerificationPanel = 94,
        [RoutedCommand("BlockedVisitors")] VisitorsBlocked = 95,
        [RoutedCommand("OpenIntercom2NSettings")] Intercom2N = 96,
        [RoutedCommand("OpenIntercom2NCardholderFloors")] Intercom2NCardholderFloors = 97,
        [RoutedCommand("OpenIntercom2NCardholderFields")] Intercom2NCardholderFields = 98,
        [RoutedCommand("OpenMobileLockOneConfiguration")] MobileLockOneConfiguration = 99,
        [RoutedCommand("OpenMobileLockOneGateways")] MobileLockOneGateways = 100,
        [RoutedCommand("OpenMobileLockOneLocks")] MobileLockOneLocks = 101,
        [RoutedCommand("OpenTableauSettings")] TableauSettings = 102,
        [RoutedCommand("OpenTableauReports")] TableauReports = 103,
        [RoutedCommand("OpenMercuryControllersSettings")] MercuryControllers = 104,
        [RoutedCommand("OpenMercuryReaderTechnologiesSettings")] MercuryReaderTechnologiesSettings = 105,
        [RoutedCommand("OpenMercuryReadersSettings")] MercuryReaders = 106,
        [RoutedCommand("OpenMercuryOutputsSettings")] MercuryOutputs = 107,
        [RoutedCommand("OpenMercuryInputsSettings")] MercuryInputs = 108,
        [RoutedCommand("OpenMercuryDoorsSettings")] MercuryDoors = 109,
        [RoutedCommand("OpenMercuryElevatorsSettings")] MercuryElevators = 110,
        [RoutedCommand("OpenMercuryRegionsSettings")] MercuryRegions = 111,
        /// <summary>
        /// Both attributes sit on one line here; attribute order has no effect in C#, so this reads
        /// the same as EventMonitor's two-line form.
        /// </summary>
        [RoutedCommand("AIAssistant")] [System.ComponentModel.Description("AI Assistant")] AIAssistant = 112,
        [RoutedCommand("ApplicationSettings")] [System.ComponentModel.Description("Application settings")]  ApplicationSettings = 113,
        [RoutedCommand("OpenDbTools")] [System.ComponentModel.Description("Database Tools")]  DbTools = 114,
        [RoutedCommand("OpenLanlatoConfiguration")] LanlatoConfiguration = 115,
        [RoutedCommand("OpenLanlatoHubs")] LanlatoHubs = 116,
        [RoutedCommand("OpenLanlatoLocks")] LanlatoLocks = 117,
        [RoutedCommand("OpenDataCharts")] DataCharts = 118,
        [RoutedCommand("OpenAssaAbloyControllerSettings")] AssaAbloyControllers = 119,
        [RoutedCommand("OpenAssaAbloyMagCardFieldsSettings")] AssaAbloyMagCardFields = 120,
        [RoutedCommand("OpenAssaAbloySchedules")] AssaAbloySchedules = 121,
        [RoutedCommand("OpenAssaAbloyReaders")] AssaAbloyReaders = 122,
        /// <summary>
        /// At 123 this is the highest value; None after it adds no new number because it equals
        /// Undefined.
        /// </summary>
        [RoutedCommand("OpenAssaAbloyDoorsSettings")] AssaAbloyDoors = 123,
        /// <summary>
        /// The same as Undefined: no window (a panel name that names no type reads as None).
        /// </summary>
        None = Undefined
    }
}
