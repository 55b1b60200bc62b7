/*
 * Defines the kinds of configured object as an enum with explicit integer values, so each kind's
 * number stays fixed wherever its member sits in the source. Members up to LanlatoLock carry
 * Display attributes whose Name gives the readable label. From ANY onward only the
 * MobileLockOneConfiguration alias has one. Values are not contiguous, two names share 75, and the
 * later block is not in numeric order. Code should compare values rather than rely on member
 * position or on a count of members.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// The values are explicit and have gaps (2, 10 to 12, 20 to 24 are unused). A new kind needs
    /// its own unused number, and existing numbers should not be reassigned.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Undefined = 0 is the value of default(ObjectType) and of any unset field of this type.
        /// It is separate from the None, NA, NoObject and Unknown members further down.
        /// </summary>
        [Display(Name = "Undefined")]
        Undefined = 0,

        /// <summary>
        /// DCDSite = 1 is followed directly by DCDDoor = 3. Casting 2 still yields an ObjectType,
        /// but one with no name, so ToString returns "2" and Enum.IsDefined returns false.
        /// </summary>
        [Display(Name = "DCD Site")]
        DCDSite = 1,

        [Display(Name = "DCD Door")]
        DCDDoor = 3,

        [Display(Name = "DCD Elevator")]
        DCDElevator = 4,

        [Display(Name = "DCD Floor")]
        DCDFloor = 5,

        [Display(Name = "DCD RCD")]
        DCDRcd = 6,

        [Display(Name = "DCD RCD Relay")]
        DCDRcdRelay = 7,

        [Display(Name = "DCD Elevator Car")]
        DCDElevatorCar = 8,

        [Display(Name = "DCD Door Alarm")]
        DCDDoorAlarm = 9,

        /// <summary>
        /// TimePeriod jumps to 13 after DCDDoorAlarm = 9, and AccessLevel = 19 is followed by
        /// Operator = 25, which leaves the documented holes.
        /// </summary>
        [Display(Name = "Time Period")]
        TimePeriod = 13,

        [Display(Name = "Tenant")]
        Tenant = 14,

        [Display(Name = "Holiday")]
        Holiday = 15,

        [Display(Name = "Group")]
        Group = 16,

        [Display(Name = "Cardholder")]
        Cardholder = 17,

        [Display(Name = "Card Format")]
        CardFormat = 18,

        [Display(Name = "Access Level")]
        AccessLevel = 19,

        [Display(Name = "Operator")]
        Operator = 25,

        [Display(Name = "System")]
        System = 26,

        [Display(Name = "Routing Template")]
        RoutingTemplate = 27,

        /// <summary>
        /// DCDElevatorAlarm = 28 is numbered apart from the other DCD kinds at 1 to 9. Because
        /// values are explicit, moving its line beside them would not change its number.
        /// </summary>
        [Display(Name = "DCD Elevator Alarm")]
        DCDElevatorAlarm = 28,

        [Display(Name = "Audit Event")]
        AuditEvent = 29,

        // Following start from 30

        [Display(Name = "Alarm\\Event Definition")]
        AlarmEventDefinition = 30,

        [Display(Name = "BioEntry Reader")]
        BioEntryReader = 31,

        [Display(Name = "Assa Abloy Controller")]
        AssaAbloyController = 32,

        [Display(Name = "Assa Abloy Reader")]
        AssaAbloyReader = 33,

        [Display(Name = "Assa Abloy Door")]
        AssaAbloyDoor = 34,

        [Display(Name = "Assa Abloy MagCard Field")]
        AssaAbloyMagCardField = 35,

        [Display(Name = "Assa Abloy Schedule")]
        AssaAbloySchedule = 36,

        [Display(Name = "Ving Card Controller")]
        VingCardController = 37,

        [Display(Name = "Ving Card Door")]
        VingCardDoor = 38,

        [Display(Name = "Ving Card Encoder")]
        VingCardEncoder = 39,

        [Display(Name = "Salto Controller")]
        SaltoController = 40,

        [Display(Name = "Salto Door")]
        SaltoDoor = 41,

        [Display(Name = "Salto Encoder")]
        SaltoEncoder = 42,

        [Display(Name = "CCTV Camera")]
        CCTVCamera = 43,

        [Display(Name = "DMP Panel")]
        DMPPanel = 44,

        [Display(Name = "DMP Zone")]
        DMPZone = 45,

        [Display(Name = "DMP Area")]
        DMPArea = 46,

        [Display(Name = "Allegion Controller")]
        AllegionController = 47,

        [Display(Name = "Allegion PIM")]
        AllegionPIM = 48,

        [Display(Name = "Allegion Door")]
        AllegionDoor = 49,

        [Display(Name = "Mercury Controller")]
        MercuryController = 50,

        [Display(Name = "Mercury Sio")]
        MercurySio = 51,

        [Display(Name = "Mercury Door")]
        MercuryDoor = 52,

        [Display(Name = "Mercury Reader")]
        MercuryReader = 53,

        [Display(Name = "Mercury Input")]
        MercuryInput = 54,

        [Display(Name = "Mercury Output")]
        MercuryOutput = 55,

        [Display(Name = "Mercury Elevator")]
        MercuryElevator = 56,

        [Display(Name = "Mercury Region")]
        MercuryRegion = 57,

        [Display(Name = "Mercury Floor")]
        MercuryFloor = 58,

        [Display(Name = "2N Intercom")]
        Intercom2N = 59,

        [Display(Name = "Atma Schedule")]
        AtmaSchedule = 60,

        [Display(Name = "Atma Holiday")]
        AtmaHoliday = 61,

        [Display(Name = "Atma Site")]
        AtmaSite = 62,

        [Display(Name = "Object Management Controller")]
        OMController = 63,

        [Display(Name = "Atma Bin")]
        AtmaBin = 64,

        [Display(Name = "Object Management Reader")]
        OMReader = 65,

        [Display(Name = "Odroid Controller")]
        OdroidController = 66,

        [Display(Name = "Odroid Door")]
        OdroidDoor = 67,

        [Display(Name = "Odroid Door Alarm")]
        OdroidDoorAlarm = 68,

        [Display(Name = "Mqtt Controller")]
        MqttController = 69,

        [Display(Name = "Mqtt Trigger")]
        MqttTrigger = 70,

        [Display(Name = "Mqtt Door")]
        MqttDoor = 71,

        [Display(Name = "Bosch Intrusion Controller")]
        BoschIntrusionController = 72,

        [Display(Name = "Bosch Intrusion Area")]
        BoschIntrusionArea = 73,

        [Display(Name = "Bosch CCTV")]
        BoschCCTV = 74,

        [Display(Name = "MobileLockOne Config")]
        MobileLockOneConfig = 75,

        [Display(Name = "MobileLockOne Gateway")]
        MobileLockOneGateway = 76,

        [Display(Name = "MobileLockOne Lock")]
        MobileLockOneLock = 77,

        [Display(Name = "MobileLockOne Controller")]
        MobileLockOneController = 78,

        [Display(Name = "Lanlato Config")]
        LanlatoConfig = 79,

        [Display(Name = "Lanlato Hub")]
        LanlatoHub = 80,

        /// <summary>
        /// LanlatoLock = 81 closes the block with Display names, and 82 and 83 are unused before
        /// ANY = 84.
        /// </summary>
        [Display(Name = "Lanlato Lock")]
        LanlatoLock = 81,
        /// <summary>
        /// From here on, members have no Display attribute, so reading a DisplayAttribute for these
        /// values finds none.
        /// </summary>
        ANY = 84,
        A_Signal = 85,
        AbacusController = 86,
        AbacusDoor = 87,
        AbacusMagCardFields = 88,
        AbacusReader = 89,
        AbacusSchedules = 90,
        AccessCard = 91,
        AccessGroup = 92,
        AccessHoliday = 93,
        Alarm = 94,
        AlarmType = 95,
        AlgorithmCommand = 96,
        AllegionProgrammingStation = 97,
        Application = 98,
        AreaInfo = 99,
        AssaAbloyNet2 = 100,
        AssaAbloyNet2Door = 101,
        AssaAbloyNet2Reader = 102,
        Astra512Controller = 103,
        Astra512ReaderDoor = 104,
        BasicGroup = 105,
        BiometricCredential = 106,
        Board = 107,
        CAN1_CID = 108,
        CAN2_CID = 109,
        CAN3_CID = 110,
        CAN4_CID = 111,
        CAN5_CID = 112,
        Camera = 113,
        CarSystem = 114,
        Card = 115,
        CardFile = 116,
        CardHoldersInfo = 117,
        CardReader = 118,
        CardReaderDevice = 119,
        CardholderCard = 120,
        CardholderData = 121,
        CardholderDotNETClientLocker = 122,
        CardholderEvents = 123,
        CardholderImport = 124,
        Cards = 125,
        Communicator = 126,
        /// <summary>
        /// ControlPanel = 128 skips 127. This block has many such holes, for example 152, 157, 161,
        /// 164 and 166 to 168, and each is free for a new kind.
        /// </summary>
        ControlPanel = 128,
        ControlPoint = 129,
        Controller1100 = 130,
        ControllerConfiguration = 131,
        CustomerCard = 132,
        /// <summary>
        /// DCD = 133 and the DCD-prefixed members after it are values separate from the DCD kinds
        /// at 1 to 9. For example, DCDReader is 141 while DCDDoor is 3.
        /// </summary>
        DCD = 133,
        DCDComponent = 134,
        DCDDCM = 135,
        DCDDCR = 136,
        DCDEcd = 137,
        DCDEcd_Card_Floors = 138,
        DCDEcu = 139,
        DCDEvents = 140,
        DCDReader = 141,
        DCDRelay = 142,
        DCDRir = 143,
        DCDScu = 144,
        DCD_Input = 145,
        DCMInput = 146,
        DCMOutput = 147,
        DCMRegion = 148,
        DDSTD = 149,
        DMP = 150,
        DMPInput = 151,
        DataChart = 153,
        DayPeriod = 154,
        Daylight = 155,
        DcdLink = 156,
        DevLanlatoLock = 158,
        Display = 159,
        Door = 160,
        DoorConfiguration = 162,
        DoorMode = 163,
        DoorStateAlarm = 165,
        ELEVATORREADER = 169,
        EPKAlarmButton = 171,
        EPKPanicButton = 172,
        EcuRelay = 174,
        Elevator = 175,
        ElevatorCar = 177,
        ElevatorFloor = 180,
        ElevatorGroup = 181,
        ElevatorStateAlarm = 182,
        Engine = 183,
        EventMessage = 184,
        ExTask = 185,
        ExternalCCTVCamera = 186,
        ExternalTask = 187,
        FENRIVEX = 188,
        FENRIVEXOpenDoorCommand = 189,
        /// <summary>
        /// FLOOR = 190 and Floor = 196 differ only in letter case but are distinct values, as are
        /// INPUT 209 and Input 213, and RCD 269 and Rcd 272. Matching by name must therefore be
        /// case-sensitive to keep them apart.
        /// </summary>
        FLOOR = 190,
        FLOOR_INPUT = 191,
        /// <summary>
        /// FVController = 198 is listed before FVReaderDoor = 192. The explicit values make source
        /// order irrelevant, and 192 to 198 are all taken.
        /// </summary>
        FVController = 198,
        FVReaderDoor = 192,
        FVReaderElevator = 193,
        FaceTerminal = 194,
        FindDevice = 195,
        Floor = 196,
        FloorButton = 197,
        GroupList = 199,
        HIDLock = 201,
        HIDReader = 202,
        HardwareCalendar = 203,
        HardwareLock = 204,
        HardwarePanel = 205,
        HardwarePeriod = 206,
        HardwareType = 207,
        HolidayGroup = 208,
        INPUT = 209,
        IO_Signal = 210,
        IfcMercuryMillennium = 211,
        InfoMessage = 212,
        Input = 213,
        InputConfiguration = 214,
        InputGroup = 215,
        Intercom2NDevice = 216,
        IntercomDoorStation = 217,
        LanlatoController = 218,
        MR50 = 219,
        Mercury = 221,
        MercuryAccessLevel = 222,
        MercuryAccessLevel2 = 223,
        MercuryBlackTerminal = 224,
        MercuryCardholder = 225,
        MercuryDcp = 226,
        MercuryElevatorFloor = 227,
        MercuryHoliday = 228,
        MercuryHolidayGroup = 229,
        MercuryOutPutModule = 230,
        MercurySoftApplication = 231,
        MercuryTimePeriods = 232,
        MercuryTimePeriods2 = 233,
        /// <summary>
        /// MobileLockOneConfiguration is an alias equal to MobileLockOneConfig = 75 and shares its
        /// label. Both names parse to 75, and turning 75 back into a name may yield either one.
        /// </summary>
        [Display(Name = "MobileLockOne Config")]
        MobileLockOneConfiguration = MobileLockOneConfig,
        /// <summary>
        /// MobileLockOneReader = 235 leaves 234 unused, since the alias above took no number of its
        /// own.
        /// </summary>
        MobileLockOneReader = 235,
        MonitorPoint = 236,
        MorphoController = 237,
        MorphoReader = 238,
        MultiCamTemplate = 239,
        NA = 240,
        NoObject = 242,
        None = 243,
        /// <summary>
        /// OBJECT_CCTV = 247 precedes OSSController = 246, and 244 and 245 are unused.
        /// </summary>
        OBJECT_CCTV = 247,
        OSSController = 246,
        OSSReaderDoor = 248,
        ObjectReader = 249,
        ObjectService = 250,
        /// <summary>
        /// OperatorCommand = 257 follows ObjectService = 250, leaving 251 to 256 unused.
        /// </summary>
        OperatorCommand = 257,
        OperatorPrivilege = 258,
        Output = 259,
        OutputConfiguration = 260,
        OutputDevice = 261,
        PGROMShleif = 262,
        PRMultiSC = 263,
        /// <summary>
        /// PamController = 270 is listed before PamDoorController = 264 and fills the slot between
        /// RCD = 269 and READER = 271.
        /// </summary>
        PamController = 270,
        PamDoorController = 264,
        Parking = 265,
        ParkingGarage = 266,
        Peripheral = 267,
        PersonalMessage = 268,
        RCD = 269,
        READER = 271,
        Rcd = 272,
        RcdRelay = 274,
        ReaderDoor = 277,
        ReaderElevator = 278,
        ReaderPowerSchedule = 279,
        RegistrationAccessLevel = 281,
        Relay = 282,
        Reports = 283,
        RoutingManager = 284,
        SaltoReader = 287,
        SaltoSite = 288,
        Sensor = 289,
        Site = 290,
        SkdController = 291,
        SkdLock = 292,
        Software = 293,
        SoftwareConfiguration = 294,
        SoftwareProduct = 295,
        SupremaReader = 296,
        Surrogate = 297,
        SystemAdministration = 298,
        SystemEvents = 299,
        SystemNT = 300,
        TimeZone = 301,
        /// <summary>
        /// Unknown = 303 is a named value, unlike an unnamed number cast to ObjectType, and 302 and
        /// 304 around it are unused.
        /// </summary>
        Unknown = 303,
        User = 305,
        UserDefinedTask = 306,
        Version = 307,
        VingCardOrigo = 308,
        VisitorAccessCard = 309,
        VmsCamera = 310,
        WTAS = 311,
        Wcaa = 312,
        CardFormats = 313,
        Controller = 314,
        /// <summary>
        /// HIDDoor = 316 is the highest value and skips 315, so the first number past the end is
        /// 317.
        /// </summary>
        HIDDoor = 316,
    }
}
