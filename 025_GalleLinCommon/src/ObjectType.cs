using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// The values are explicit and have gaps (2, 10 to 12, 20 to 24 are unused). A new kind needs
    /// its own unused number, and existing numbers should not be reassigned.
    /// </summary>
    public enum ObjectType
    {
        [Display(Name = "Undefined")]
        Undefined = 0,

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

        [Display(Name = "Lanlato Lock")]
        LanlatoLock = 81,
    }
}
