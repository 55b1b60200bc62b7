/*
 * Gives each screen or settings area of the user interface a fixed integer. Every assigned value
 * from 1 to 136 also pairs with a Display label, read through DataAnnotations. The number is what
 * identifies an area, so two members with similar names or labels are still distinct values that
 * compare unequal. From 137 up to 318 the members run without gaps and carry no label. Several of
 * these later members resemble earlier labelled ones, such as OperatorLevels beside
 * OperatorRights, yet hold their own numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common {
    /// <summary>
    /// Every value is explicit, so reordering members does not change their numbers. 13 and 22 to
    /// 29 are not assigned. Undefined is 0, the default, and has no label.
    /// </summary>
    public enum UIInterface
    {
        /// <summary>
        /// This is the only member without a Display label.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// From here to DataCharts every member has a Display attribute, so each value from 1 to
        /// 136 has a Name to show.
        /// </summary>
        [Display(Name = "Cardholders")]
        Cardholders = 1,

        [Display(Name = "Card Formats")]
        CardFormats = 2,    

        /// <summary>
        /// The member name is singular while its label is plural. Code refers to it as TimePeriod;
        /// only the Display text reads "Time Periods".
        /// </summary>
        [Display(Name = "Time Periods")]
        TimePeriod =3,

        [Display(Name = "Holidays")]
        Holidays = 4,

        [Display(Name = "Access Levels")]
        AccessLevel = 5,

        [Display(Name = "Groups")]
        Groups = 6,

        [Display(Name = "Operator Defined Fields")]
        OperatorDefinedFields = 7,

        [Display(Name = "Cardholder Custom Fields Setup")]
        CustomFields = 8,

        [Display(Name = "Operators")]
        Operators = 9,

        /// <summary>
        /// OperatorRights is 10 and is labelled "Operator Levels". The unlabelled OperatorLevels
        /// further down is a different value, 256.
        /// </summary>
        [Display(Name = "Operator Levels")]
        OperatorRights = 10,

        /// <summary>
        /// ThreatLevels at 11 is separate from ThreatLevelSettings at 65, ThreatLevelEventTriggers
        /// at 98 and ThreatLevelEventTriggerSettings at 287.
        /// </summary>
        [Display(Name = "Current Threat Levels")]
        ThreatLevels = 11,

        /// <summary>
        /// Tenants at 12 is separate from EditTenants at 183, TenantSettings at 286 and
        /// tenantControl at 318.
        /// </summary>
        [Display(Name = "Tenants")]
        Tenants = 12,

        /// <summary>
        /// The value jumps from 12 to 14 here, and 13 is not used by any member.
        /// </summary>
        [Display(Name = "Sites")]
        DCDSites = 14,

        /// <summary>
        /// The DCD members from 14 to 20 drop the DCD prefix in their labels, so the text "Doors"
        /// belongs to DCDDoors at 15.
        /// </summary>
        [Display(Name = "Doors")]
        DCDDoors = 15,

        [Display(Name = "ECU")]
        DCDEcu = 16,

        [Display(Name = "Floors")]
        DCDFloors = 17,

        /// <summary>
        /// DCDRcd at 18 is distinct from the unlabelled DCDRcds at 167 and RCD at 266, just as
        /// DCDRcdRelay differs from RCDRelay at 267.
        /// </summary>
        [Display(Name = "RCD")]
        DCDRcd = 18,

        [Display(Name = "RCD Relay")]
        DCDRcdRelay = 19,

        /// <summary>
        /// DCDElevatorCars at 20 and the later ElevatorCars at 184 are two values; only this one
        /// has a label.
        /// </summary>
        [Display(Name = "Elevator Cars")]
        DCDElevatorCars = 20,

        /// <summary>
        /// DropDownEntries at 21 is the last value before the gap. It is separate from
        /// CardholderDropDown at 155 and JalvetoDropDown at 213.
        /// </summary>
        [Display(Name = "Drop-Down Entries")]
        DropDownEntries = 21,

        /// <summary>
        /// The value jumps from 21 to 30, and 22 to 29 are not used.
        /// </summary>
        [Display(Name = "Routing Templates")]
        RoutingTemplates = 30,

        [Display(Name = "Controller Owner ID")]
        ControllerOwnerID = 31,

        [Display(Name = "E-Mail settings")]
        EMailSettings = 32,

        /// <summary>
        /// The label "Alarm Action Message" shares no wording with the member name
        /// EventAlarmMessages, so searching by either one will not find the other.
        /// </summary>
        [Display(Name = "Alarm Action Message")]
        EventAlarmMessages = 33,

        [Display(Name = "Acknowledgement Templates")]
        AcknowledgementTemplate = 34,

        [Display(Name = "Operator Control")]
        OperatorControl = 35,

        [Display(Name = "Hot Commands")]
        HotCommand = 36,

        /// <summary>
        /// HisLogSettings at 37 and HistoricalLogSettings at 203 are two values, and only this one
        /// has a label.
        /// </summary>
        [Display(Name = "Historical Log Settings")]
        HisLogSettings = 37,

        /// <summary>
        /// The label and the member name differ. The stored number goes with the member name, not
        /// the label.
        /// </summary>
        [Display(Name = "Product Registration")]
        CompanyInfo = 38,

        [Display(Name = "Customer Settings")]
        CustomerSettings = 39,

        /// <summary>
        /// FoldersConfiguration at 40 differs from Settings_SystemSettings_FoldersConfiguration at
        /// 280 and JalvetoSettingsFoldersConfig at 226.
        /// </summary>
        [Display(Name = "Folders Configuration")]
        FoldersConfiguration = 40,

        [Display(Name = "Restart Communicators")]
        RestartCommunicators = 41,

        [Display(Name = "Restart Services")]
        RestartServices = 42,

        [Display(Name = "Reports")]
        Reports = 43,

        [Display(Name = "Operator Command Schedule")]
        OperatorCommandSchedule = 44,

        /// <summary>
        /// The member name says nothing of scheduling, but its label is "Database Backup Schedule".
        /// BackupRestoreOperations at 147 is a separate value.
        /// </summary>
        [Display(Name = "Database Backup Schedule")]
        DatabaseBackup = 45,

        [Display(Name = "Database Restore")]
        DatabaseRestore = 46,

        [Display(Name = "Cardholders Search")]
        CardholdersSearch = 47,

        [Display(Name = "Cardholders Export")]
        CardholdersExport = 48,

        [Display(Name = "Cardholder Templates")]
        CardholdersTemplate = 49,

        [Display(Name = "Licensing Support")]
        LicensingSupport = 50,

        [Display(Name = "Component Versions")]
        ComponentVersions = 51,

        [Display(Name = "Device Map")]
        DeviceMap = 52,

        /// <summary>
        /// EventsForCardsExpiration at 53 is a different value from
        /// AlarmsAndWorkflows_EventsForCardsExpiration at 141.
        /// </summary>
        [Display(Name = "Events for Card Expiration")]
        EventsForCardsExpiration = 53,

        /// <summary>
        /// OperatorEventFilter at 54 and OperatorEventFilterView at 255 are two values.
        /// </summary>
        [Display(Name = "Operator Event Filters")]
        OperatorEventFilter = 54,

        /// <summary>
        /// EventGridColors at 55 is separate from the unlabelled UC_EventGridColorControl at 288.
        /// </summary>
        [Display(Name = "Event Grid Colors Schemes")]
        EventGridColors = 55,

        /// <summary>
        /// It is labelled "Grouped Command Schedules". GroupSchedule at 200 is a separate value.
        /// </summary>
        [Display(Name = "Grouped Command Schedules")]
        OperatorGroupedSchedule = 56,

        /// <summary>
        /// The member is FloorsMap while the label reads "Floor Maps". DCDFloors at 17 is unrelated
        /// in number.
        /// </summary>
        [Display(Name = "Floor Maps")]
        FloorsMap = 57, 

        [Display(Name = "BioEntry Reader Settings")]
        BioEntryReaderSettings = 58,

        [Display(Name = "Historical Log")]
        HistoricalLog = 59,

        [Display(Name = "Alarm Sounds")]
        AlarmSounds = 60,

        [Display(Name = "Assa Abloy Controllers")]
        AssaAbloyControllers = 61,

        [Display(Name = "Assa Abloy Readers")]
        AssaAbloyReaders = 62,

        [Display(Name = "Assa Abloy Doors")]
        AssaAbloyDoors = 63,

        [Display(Name = "Assa Abloy MagCard Fields")]
        AssaAbloyMagCardFields = 64,

        [Display(Name = "Threat Levels Settings")]
        ThreatLevelSettings = 65,

        [Display(Name = "Threat Level Alarm Cards")]
        ThreatLevelAlarmCards = 66,

        [Display(Name = "Assa Abloy Schedules")]
        AssaAbloySchedules = 67,

        /// <summary>
        /// AlarmEventDefinition at 68 differs from SystemAdministrationAlarmEventDefinitions at
        /// 284.
        /// </summary>
        [Display(Name = "Alarm/Event Definition")]
        AlarmEventDefinition = 68,

        /// <summary>
        /// CardholdersImport at 69 and ImportTasks at 205 are separate values.
        /// </summary>
        [Display(Name = "Cardholders Import")]
        CardholdersImport = 69,

        [Display(Name = "Cards View Configuration")]
        CardsViewConfig = 70,

        [Display(Name = "Active Operators")]
        ActiveOperators = 71,

        /// <summary>
        /// The label "Add New Site" differs from the member name SCUConfigure.
        /// </summary>
        [Display(Name = "Add New Site")]
        SCUConfigure = 72,

        [Display(Name = "Ving Card Controllers")]
        VingCardControllers = 73,

        [Display(Name = "Ving Card Doors")]
        VingCardDoors = 74,

        [Display(Name = "Favorite Devices")]
        FavoriteDevices = 75,

        [Display(Name = "Salto Controllers")]
        SaltoControllers = 76,

        [Display(Name = "Salto Doors")]
        SaltoDoors = 77,

        [Display(Name = "CCTV Settings")]
        CctvSettings = 78,

        [Display(Name = "CCTV Cameras")]
        CctvCameras = 79,

        [Display(Name = "DMP")]
        DMP = 80,

        /// <summary>
        /// The label describes time and attendance reports, while the member name is MusterTrac.
        /// </summary>
        [Display(Name = "Time & Attendance Reports")]
        MusterTrac = 81,

        [Display(Name = "Badging")]
        Badging = 82,

        [Display(Name = "Allegion Controllers")]
        AllegionControllers = 83,

        [Display(Name = "Allegion PIMs")]
        AllegionPIMs = 84,

        [Display(Name = "Allegion Doors")]
        AllegionDoors = 85,

        [Display(Name = "Alarm External Commands")]
        AlarmExternalCommand = 86,

        [Display(Name = "Mercury Controllers")]
        MercuryControllers = 87,

        [Display(Name = "Mercury Readers")]
        MercuryReaders = 88,

        [Display(Name = "Mercury Reader Technologies")]
        MercuryReaderTechnologies = 89,

        [Display(Name = "Mercury Outputs")]
        MercuryOutputs = 90,

        [Display(Name = "Mercury Inputs")]
        MercuryInputs = 91,

        [Display(Name = "Mercury Doors")]
        MercuryDoors = 92,

        [Display(Name = "Mercury Elevators")]
        MercuryElevators = 93,

        [Display(Name = "Mercury Regions")]
        MercuryRegions = 94,

        [Display(Name = "FENRIVEX Doors")]
        FENRIVEXDoors = 95,

        [Display(Name = "Dashboard")]
        Dashboard = 96,

        /// <summary>
        /// The label starts with "2N", but an identifier cannot start with a digit, so the member
        /// puts the digits after Intercom.
        /// </summary>
        [Display(Name = "2N Intercoms")]
        Intercom2N = 97,

        [Display(Name = "Threat Level Event Triggers")]
        ThreatLevelEventTriggers = 98,

        /// <summary>
        /// VisitorsBlocked at 99 is separate from DisplayBlockedVisitors at 174, just as Visitors
        /// at 105 differs from DisplayVisitors at 178.
        /// </summary>
        [Display(Name = "Blocked Visitors")]
        VisitorsBlocked = 99,

        /// <summary>
        /// The member is spelled AutoImporConfig, and every reference must use that spelling.
        /// CardholderAutoImportConfigure at 154 is a different value.
        /// </summary>
        [Display(Name = "Auto Import Configuration")]
        AutoImporConfig = 100,

        [Display(Name = "Atma Schedules")]
        AtmaSchedules = 101,

        [Display(Name = "Atma Holidays")]
        AtmaHolidays = 102,

        [Display(Name = "Atma Sites")]
        AtmaSites = 103,

        [Display(Name = "End User Portal Registration")]
        EndUserPortalRegistration = 104,

        [Display(Name = "Visitors")]
        Visitors = 105,

        /// <summary>
        /// Cars at 106 and the unlabelled DisplayCars at 176 are distinct values.
        /// </summary>
        [Display(Name = "Cars")]
        Cars = 106,

        [Display(Name = "2N Intercom Cardholder Floors")]
        Intercom2NCardholderFloors = 107,

        [Display(Name = "Cardholder Batch Adding")]
        BatchAdding = 108,

        /// <summary>
        /// Its label is plain "Controllers", yet the member named Controllers is the unlabelled
        /// 161. The text "Controllers" belongs to 109, not 161.
        /// </summary>
        [Display(Name = "Controllers")]
        ObjectManagementControllers = 109,

        /// <summary>
        /// It is labelled "Objects" although the member is named ObjectProperties.
        /// </summary>
        [Display(Name = "Objects")]
        ObjectProperties = 110,

        [Display(Name = "Atma Bins")]
        AtmaBins = 111,

        [Display(Name = "Advanced Operator Commands")]
        AdvancedOperatorCommands = 112,

        [Display(Name = "2N Intercom Cardholder Fields")]
        Intercom2NCardholderFields = 113,

        [Display(Name = "Odroid Controllers")]
        OdroidControllers = 114,

        [Display(Name = "Odroid Doors")]
        OdroidDoors = 115,

        [Display(Name = "Mqtt Controllers")]
        MqttControllers = 116,

        [Display(Name = "Mqtt Doors")]
        MqttDoors = 117,

        [Display(Name = "Mqtt Triggers")]
        MqttTriggers = 118,

        [Display(Name = "Bosch Intrusion Panels")]
        BoschIntrusionControllers = 119,

        [Display(Name = "Bosch Intrusion Areas")]
        BoschIntrusionAreas = 120,

        /// <summary>
        /// Besides its label, this member is marked with the NotImplemented attribute.
        /// </summary>
        [Display(Name = "Bosch CCTV"), NotImplemented]
        BoschCCTV = 121,

        [Display(Name = "Custom Cardholders Search Settings")]
        CustomCardholdersSearchSettings = 122,

        [Display(Name = "DORNEMEX CCTV Clips")]
        DornemexClips = 123,

        [Display(Name = "DORNEMEX CCTV Records")]
        DornemexRecords = 124,

        [Display(Name = "Batch Cardholders Delete")]
        CardholdersDelete = 125,

        /// <summary>
        /// MobileLockOneConfiguration at 126 and MobileLockOneConfig at 251 are two values; only
        /// this one has a label.
        /// </summary>
        [Display(Name = "MobileLockOne Configuration")]
        MobileLockOneConfiguration = 126,

        [Display(Name = "MobileLockOne Gateways")]
        MobileLockOneGateways = 127,

        [Display(Name = "MobileLockOne Locks")]
        MobileLockOneLocks = 128,

        [Display(Name = "DORNEMEX Face Recognition Settings")]
        DornemexFaceRecognitionSettings = 129,

        [Display(Name = "Tableau Settings")]
        TableauSettings = 130,

        [Display(Name = "Tableau Reports")]
        TableauReports = 131,

        [Display(Name = "Database Tools")]
        DbTools = 132,

        [Display(Name = "Lanlato Configuration")]
        LanlatoConfiguration = 133,

        [Display(Name = "Lanlato Hubs")]
        LanlatoHubs = 134,

        [Display(Name = "Lanlato Locks")]
        LanlatoLocks = 135,

        /// <summary>
        /// New members should take the next unused number, 137, to keep existing values unchanged.
        /// </summary>
        [Display(Name = "Data Charts")]
        DataCharts = 136,
        /// <summary>
        /// From here each value is one more than the one before, 137 through 318. No member below
        /// has a Display attribute, so none of them has a label of its own.
        /// </summary>
        ASSAABLOYDOORS_DUSTIN_USEONLY = 137,
        AcknowledgeComment = 138,
        AdministrateOperatorCommands = 139,
        Alarms = 140,
        AlarmsAndWorkflows_EventsForCardsExpiration = 141,
        AlarmsView = 142,
        AnalyticVideo = 143,
        AssaAbloy = 144,
        AssaAbloyEvents = 145,
        AssaAbloySettings = 146,
        BackupRestoreOperations = 147,
        CCTV_Picture = 148,
        CESearch = 149,
        CameraSettings = 150,
        Cameras = 151,
        CardFormatsWindow = 152,
        CardHolderConfig = 153,
        CardholderAutoImportConfigure = 154,
        CardholderDropDown = 155,
        CardholderGroups = 156,
        CctvAlarms = 157,
        CctvZones = 158,
        ConfigInterface = 159,
        ControllerUsers = 160,
        Controllers = 161,
        CustomCardholderTemplates = 162,
        CustomSearchSettings = 163,
        DCD = 164,
        DCDControllerOwners = 165,
        DCDElevators = 166,
        DCDRcds = 167,
        DCDSCUConfigure = 168,
        DCD_BioMedRelays = 169,
        DCD_Elevator = 170,
        DahuaCameraEvents = 171,
        DialControllerOwner = 172,
        DigitalAlarm = 173,
        DisplayBlockedVisitors = 174,
        DisplayCardholders = 175,
        DisplayCars = 176,
        DisplayFENRIVEXDoors = 177,
        DisplayVisitors = 178,
        DwCameraEvents = 179,
        ELEVATORS = 180,
        EUPR = 181,
        EditRegular = 182,
        EditTenants = 183,
        ElevatorCars = 184,
        ElevatorEvents = 185,
        ElevatorFloors = 186,
        ElevatorGroups = 187,
        ElevatorSettings = 188,
        EmailAckTemplate = 189,
        /// <summary>
        /// Empty is 190 and None is 253, so neither matches the default. A field that is never set
        /// holds Undefined, 0.
        /// </summary>
        Empty = 190,
        EmtMembership = 191,
        EventMonitor = 192,
        FENRIVEXTags = 193,
        FaceRecognition = 194,
        FireAlarmEvents = 195,
        FireAlarmSettings = 196,
        FireAlarmZones = 197,
        Firmware = 198,
        GeoMap = 199,
        GroupSchedule = 200,
        HC_Reader_Setup = 201,
        Hardware_Mercury_Doors = 202,
        HistoricalLogSettings = 203,
        Hub = 204,
        ImportTasks = 205,
        IntercomDevices = 206,
        IntercomEvents = 207,
        IntercomSettings = 208,
        IssCameraEvents = 209,
        /// <summary>
        /// The Jalveto-prefixed members fill the consecutive block 210 to 227.
        /// </summary>
        JalvetoAccessLevels = 210,
        JalvetoCardholderCustom = 211,
        JalvetoCardholderDefinedFields = 212,
        JalvetoDropDown = 213,
        JalvetoEventsForPersonnelExpiration = 214,
        JalvetoGroups = 215,
        JalvetoHistoricalLogSettings = 216,
        JalvetoHolidays = 217,
        JalvetoLicensingAndSupport = 218,
        JalvetoPropertiesColorsOfEvents = 219,
        JalvetoSchedulesGroupOperatorCommand = 220,
        JalvetoSchedulesOperatorCommand = 221,
        JalvetoSettingsCardView = 222,
        JalvetoSettingsCompanyInf = 223,
        JalvetoSettingsCustomer = 224,
        JalvetoSettingsEmail = 225,
        JalvetoSettingsFoldersConfig = 226,
        JalvetoTimePeriods = 227,
        KioskEvents = 228,
        KioskSettings = 229,
        Kiosks = 230,
        LiveReport = 231,
        LockOnlineDoors = 232,
        LockOnlineEvents = 233,
        LockOnlineGateways = 234,
        LockOnlineSettings = 235,
        LockOnlineTimeZones = 236,
        LprEvents = 237,
        LprSettings = 238,
        MagCardFields = 239,
        MercuryDoorsSettings = 240,
        MercuryElevatorsSettings = 241,
        MercuryInputsSettings = 242,
        MercuryModuls = 243,
        MercuryOutputsSettings = 244,
        MercuryReaderTechnologiesSettings = 245,
        MercuryReadersSettings = 246,
        MercuryRegionsSettings = 247,
        MercuryRegionsUIType = 248,
        MgiCameraEvents = 249,
        MobileLockLock = 250,
        MobileLockOneConfig = 251,
        Monitors = 252,
        None = 253,
        OblivionEvents = 254,
        OperatorEventFilterView = 255,
        OperatorLevels = 256,
        PortableAccessControlUnitAlarms = 257,
        PortableAccessControlUnitEvents = 258,
        PortableAccessControlUnitGroups = 259,
        PortableAccessControlUnitInputs = 260,
        PortableAccessControlUnitOutputs = 261,
        PortableAccessControlUnitReaders = 262,
        PortableAccessControlUnitSettings = 263,
        PortableAccessControlUnits = 264,
        /// <summary>
        /// ProductRegistration at 265 is separate from CompanyInfo at 38, even though CompanyInfo
        /// carries the "Product Registration" label. The two compare unequal.
        /// </summary>
        ProductRegistration = 265,
        RCD = 266,
        RCDRelay = 267,
        RegistrationCardholdersAssaAbloy = 268,
        RegistrationCardholdersLockLocal = 269,
        RegistrationCardholdersLockOnline = 270,
        Relay = 271,
        ReportsAndStatistics = 272,
        SAPSNotification = 273,
        SMTP = 274,
        SanCardholderAdvancedSearchControl = 275,
        ScheduleOperatorCommand = 276,
        ScheduleReportsView = 277,
        SecurityGroups = 278,
        /// <summary>
        /// SettingsEndUserPortalRegistration at 279 and EUPR at 181 are both distinct from the
        /// labelled EndUserPortalRegistration at 104.
        /// </summary>
        SettingsEndUserPortalRegistration = 279,
        Settings_SystemSettings_FoldersConfiguration = 280,
        Streaming = 281,
        StreamingDesigner = 282,
        SystemAdmin = 283,
        SystemAdministrationAlarmEventDefinitions = 284,
        SystemAdministration_Group = 285,
        TenantSettings = 286,
        ThreatLevelEventTriggerSettings = 287,
        UC_EventGridColorControl = 288,
        UI_ENROLLMENT_TEMPLATES = 289,
        UI_HardwareConfigurationAssaAbloyControllers = 290,
        /// <summary>
        /// Services also has a member named Ultra, but with value 15. The two belong to different
        /// types, and their numbers differ.
        /// </summary>
        Ultra = 291,
        Upack2ServerGroup = 292,
        WebDahuaSettings = 293,
        WebDwSettings = 294,
        WebISSSettings = 295,
        WebMgiSettings = 296,
        WebOblivionSettings = 297,
        WirelessLockEvents = 298,
        WirelessLockSettings = 299,
        WirelessLocks = 300,
        ZoneTypes = 301,
        /// <summary>
        /// An identifier cannot start with a digit, hence the leading underscore. The digits in
        /// these names are not their values: _100_100 is 302 and _100_41 is 307. The members are
        /// ordered as text, not by number.
        /// </summary>
        _100_100 = 302,
        _100_123 = 303,
        _100_124 = 304,
        _100_125 = 305,
        _100_129 = 306,
        _100_41 = 307,
        _100_42 = 308,
        _100_48 = 309,
        _100_51 = 310,
        _100_69 = 311,
        _100_78 = 312,
        _100_79 = 313,
        _100_97 = 314,
        dcd_level_command = 315,
        hw_controller_command = 316,
        hw_dcd_floor = 317,
        /// <summary>
        /// tenantControl at 318 is the highest assigned value in the enum.
        /// </summary>
        tenantControl = 318,
    }
}
