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

        [Display(Name = "Cardholders")]
        Cardholders = 1,

        [Display(Name = "Card Formats")]
        CardFormats = 2,    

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

        [Display(Name = "Operator Levels")]
        OperatorRights = 10,

        [Display(Name = "Current Threat Levels")]
        ThreatLevels = 11,

        [Display(Name = "Tenants")]
        Tenants = 12,

        /// <summary>
        /// The value jumps from 12 to 14 here, and 13 is not used by any member.
        /// </summary>
        [Display(Name = "Sites")]
        DCDSites = 14,

        [Display(Name = "Doors")]
        DCDDoors = 15,

        [Display(Name = "ECU")]
        DCDEcu = 16,

        [Display(Name = "Floors")]
        DCDFloors = 17,

        [Display(Name = "RCD")]
        DCDRcd = 18,

        [Display(Name = "RCD Relay")]
        DCDRcdRelay = 19,

        [Display(Name = "Elevator Cars")]
        DCDElevatorCars = 20,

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

        [Display(Name = "Alarm Action Message")]
        EventAlarmMessages = 33,

        [Display(Name = "Acknowledgement Templates")]
        AcknowledgementTemplate = 34,

        [Display(Name = "Operator Control")]
        OperatorControl = 35,

        [Display(Name = "Hot Commands")]
        HotCommand = 36,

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

        [Display(Name = "Events for Card Expiration")]
        EventsForCardsExpiration = 53,

        [Display(Name = "Operator Event Filters")]
        OperatorEventFilter = 54,

        [Display(Name = "Event Grid Colors Schemes")]
        EventGridColors = 55,

        [Display(Name = "Grouped Command Schedules")]
        OperatorGroupedSchedule = 56,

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

        [Display(Name = "Alarm/Event Definition")]
        AlarmEventDefinition = 68,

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

        [Display(Name = "2N Intercoms")]
        Intercom2N = 97,

        [Display(Name = "Threat Level Event Triggers")]
        ThreatLevelEventTriggers = 98,

        [Display(Name = "Blocked Visitors")]
        VisitorsBlocked = 99,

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

        [Display(Name = "Cars")]
        Cars = 106,

        [Display(Name = "2N Intercom Cardholder Floors")]
        Intercom2NCardholderFloors = 107,

        [Display(Name = "Cardholder Batch Adding")]
        BatchAdding = 108,

        [Display(Name = "Controllers")]
        ObjectManagementControllers = 109,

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
    }
}
