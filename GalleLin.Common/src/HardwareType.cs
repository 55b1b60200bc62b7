/*
 * Lists hardware component kinds with explicit numbers. Common is 0 and is the default, and
 * Default is its alias. Labels come from Display on some members and Description on others, and
 * many later members have neither. The numbers 4, 21, 29, 39, 46, 100 and 101 are not used.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace GalleLin.Common
{
    /// <summary>
    /// Contains type of hardware component which is used in order to dynamically
    ///      load and display assigned controls and commands
    /// </summary>
    public enum HardwareType
    {
        /// <summary>
        /// Common uses Display while most integrations below use Description, so a label lookup
        /// that reads only one attribute kind misses the other.
        /// </summary>
        [Display(Name = "Common")]
        Common = 0,
        [Description("DCD")]
        DCD = 1,
        [Description("Mercury")]
        Mercury = 2,
        [NotImplemented, Description("Salto")]
        Salto = 3,
        [Description("Assa Abloy")]
        AssaAbloy = 5,
        [NotImplemented, Description("Ving Card")]
        VingCard = 6,
        [Display(Name = "CCTV")]
        CCTV = 7,
        [NotImplemented, Description("DMP")]
        DMP = 8,
        [NotImplemented, Description("Allegion")]
        Allegion = 9,
        [Display(Name = "2N Intercom")]
        Intercom2N = 10,
        [NotImplemented, Description("Atma")]
        Atma = 11,
        [NotImplemented, Description("Object Management")]
        ObjectManagement = 12,
        [NotImplemented, Description("Odroid")]
        Odroid = 13,
        [NotImplemented, Description("Mqtt")]
        Mqtt = 14,
        [NotImplemented, Description("Bosch Intrusion")]
        BoschIntrusion = 15,
        [NotImplemented, Description("Mobile Lock One")]
        MobileLockOne = 16,
        [Display(Name = "Face Recognition cameras")]
        MellaTorFaceRecognitionCameras = 17,
        [NotImplemented, Description("Lanlato")]
        Lanlato = 18,
        AC300 = 19,
        ASC = 20,
        // The "any hardware" value of a report filter: ReportServerCommon's normalizer checks AllHardware, its archive
        // reader and ReportCommon's HistoryReportFilter None.
        AllHardware = None,
        AssaAbloyController = 22,
        AssaAbloyLocks = 23,
        Astra512 = 24,
        Board = 25,
        CardReader = 26,
        Cardholder = 27,
        Cards = 28,
        Controller = 30,
        CyberLock = 31,
        DCDMillennium = 32,
        DCDSite = 33,
        DCD_Reader = 34,
        DCDtype2 = 35,
        Dahua = 36,
        DahuaCCTV = 37,
        DcdTgwB = 38,
        [Display(Name = "Common")]
        Default = Common,
        DevLanlatoLock = 40,
        DigitalCodeDevice = 41,
        DigitalWatchDog = 42,
        Door = 43,
        ENGAGE = 44,
        Elevator = 45,
        FV = 47,
        FireAlarmPanel = 48,
        GlobalHardware = 49,
        GroupControl = 50,
        HikVision = 51,
        /// <summary>
        /// INPUT is 52 and Input is 55. They differ only by case yet are separate values, as are
        /// DCD_Reader at 34 and Reader_DCD at 90.
        /// </summary>
        INPUT = 52,
        Ignore = 53,
        Impro = 54,
        Input = 55,
        IntegraSols = 56,
        Intercom = 57,
        IsController = 58,
        LanlatoECLock = 59,
        Lcm = 60,
        LicensePlateReader = 61,
        Lock = 62,
        MGI = 63,
        Macros = 64,
        MercuryController = 65,
        MercuryCoreLib = 66,
        MercuryDoorController = 67,
        MercuryPad = 68,
        MillenniumHost = 69,
        MobileLockOne_Lock = 70,
        MqttController = 71,
        NA = 72,
        /// <summary>
        /// None is 73, the number AllHardware also takes, so a value of 73 matches both names. NA
        /// (72), NotSet (74), Unknown (102) and Unspecified (103) stay distinct, so a check for one
        /// does not match the others.
        /// </summary>
        None = 73,
        NotSet = 74,
        OSS = 75,
        Oblivion = 76,
        Omnia = 77,
        OneWire = 78,
        Other = 79,
        Output = 80,
        PAC2 = 81,
        PAC3 = 82,
        PAM = 83,
        PanelBUNS = 84,
        PortableAccessControlUnit = 85,
        PublicMifareLocksLocal = 86,
        PublicMifareLocksOnline = 87,
        RCD = 88,
        Reader = 89,
        Reader_DCD = 90,
        Reader_Flutter = 91,
        Reader_MobileLockOne = 92,
        Reader_Morpho = 93,
        Reader_Salto = 94,
        RetCrt = 95,
        SKD = 96,
        Server = 97,
        Site = 98,
        Suprema = 99,
        Unknown = 102,
        Unspecified = 103,
        VisitorKiosk = 104,
        WirelessLock = 105,
        eVVAny = 106,
        ioBoard = 107,
        // The device kinds whose communicators the Restart communicators screen lists.
        Cameras = 108,
        /// <summary>
        /// Readers is 109 and is distinct from Reader, which is 89.
        /// </summary>
        Readers = 109,
        DetectionDevices = 110,
        SmartCameras = 111,
        ParkingEquipments = 112,
    }
}
