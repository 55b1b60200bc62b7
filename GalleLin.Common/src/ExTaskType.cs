/*
 * Names the ExTask integrations, each with optional Description text, and marks some of them
 * NotImplemented. The numbers are explicit and skip 1, 8, 9, 17, 24 and 26.
 */
using System.ComponentModel;
namespace GalleLin.Common
{
    public enum ExTaskType
    {
        Undefined = 0,
        [Description("BioEntry")]
        [NotImplemented]
        BioEntry = 2,
        [Description("RMS integration")]
        GalneTo = 3,
        [Description("March Network CCTV integration")]
        [NotImplemented]
        MarchNetworkCCTV = 4,
        [Description("DMP")]
        [NotImplemented]
        DMP = 5,
        [Description("Rave Notification")]
        RaveNotification = 6,
        [Description("Cardholders Import")]
        CardholdersImport = 7,
        [Description("Milestone CCTV integration")]
        [NotImplemented]
        MilestoneCCTV = 10,
        [Description("Intercom 2N integration")]
        Intercom2N = 11,
        [Description("Digital Watchdog integration")]
        DigitalWatchDogCCTV = 12,
        [Description("Acoba CCTV integration")]
        [NotImplemented]
        AcobaCCTV = 13,
        [Description("Avigilon CCTV integration")]
        [NotImplemented]
        AvigilonCCTV = 14,
        [Description("Mqtt integration")]
        [NotImplemented]
        Mqtt = 15,
        [Description("Bosch Intrusion integration")]
        [NotImplemented]
        BoschIntrusion = 16,
        [Description("Bosch CCTV integration")]
        [NotImplemented]
        BoschCCTV = 18,
        [Description("MELLATOR integration")]
        MellaTor = 19,
        [Description("Tableau integration")]
        Tableau = 20,
        [Description("Dahua camera integration")]
        Dahua = 21,
        AlarmControllerWorkClip = 22,
        CCTV = 23,
        /// <summary>
        /// This is an alias of Dahua, so both names are 21 and compare equal.
        /// </summary>
        DahuaCamera = Dahua,
        DigitalWatchDog = 25,
        /// <summary>
        /// Lowercase unknown is 27, a value separate from Undefined, which is 0.
        /// </summary>
        unknown = 27,
    }
}
