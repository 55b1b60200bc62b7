/*
 * Lists licensable features as an enum whose members take implicit integer values from 0 in
 * declaration order. Most members in the first block carry a Display attribute giving a readable
 * name, and several also carry NotImplemented; the members from ASC onward carry neither
 * attribute. Because every value is positional, inserting or reordering a member renumbers every
 * member after it, so any number stored elsewhere would then name a different feature.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum LicenseFeature
    {
        /// <summary>
        /// ActiveOperators is 0, the enum's default value, so an uninitialised LicenseFeature field
        /// reads as this member.
        /// </summary>
        [Display(Name = "Active Operators")]
        ActiveOperators,

        [Display(Name = "Doors DCD hardware")]
        DCD,

        [Display(Name = "Doors Mercury hardware")]
        Mercury,

        [NotImplemented]
        [Display(Name = "Doors Salto hardware")]
        Salto,

        [NotImplemented]
        [Display(Name = "Object Management")]
        ObjectManagement,

        [Display(Name = "CCTV cameras")]
        CCTV,

        [Display(Name = "Technical Support expiration date")]
        Support,

        [NotImplemented]
        [Display(Name = "BioEntry hardware")]
        BioEntry,

        [Display(Name = "DCD Doors toggle mode")]
        DCDDoorToggleMode,

        [Display(Name = "Doors Assa Abloy hardware")]
        AssaAbloy,

        [NotImplemented]
        [Display(Name = "Doors Ving Card hardware")]
        VingCard,

        [Display(Name = "NETDcd-2 Doors hardware")]
        NETDcd2,

        [NotImplemented]
        [Display(Name = "DMP Boards")]
        DMP,

        [NotImplemented]
        [Display(Name = "Allegion hardware")]
        Allegion,

        [Display(Name = "ScuLink boards")]
        ScuLinkBoards,

        [Display(Name = "DcdLink boards")]
        DcdLinkBoards,

        [Display(Name = "2N Intercom")]
        Intercom2N,

        [Display(Name = "2N Intercom Users")]
        Intercom2NUsers,

        [NotImplemented]
        [Display(Name = "Atma")]
        Atma,

        [NotImplemented]
        [Display(Name = "Odroid Doors hardware")]
        Odroid,

        [NotImplemented]
        [Display(Name = "License End Date")]
        EndDate,

        [NotImplemented]
        [Display(Name = "Odroid Doors toggle mode")]
        OdroidDoorToggleMode,

        [NotImplemented]
        [Display(Name = "Mqtt")]
        Mqtt,

        [NotImplemented]
        [Display(Name = "Bosch Intrusion")]
        BoschIntrusion,

        /// <summary>
        /// SystemFreezeDate, value 24, is the only member before ASC that is marked NotImplemented
        /// but has no Display name.
        /// </summary>
        [NotImplemented]
        SystemFreezeDate,

        [Display(Name = "Floors DCD hardware")]
        DCDFloors,

        [Display(Name = "Mobile Lock One")]
        MobileLockOne,

        /// <summary>
        /// The label leaves out the MellaTor part of the identifier, so the identifier and the
        /// Display text do not match word for word; the value here is 27.
        /// </summary>
        [Display(Name = "Face Recognition cameras")]
        MellaTorFaceRecognitionCameras,

        [Display(Name = "Data Analytics")]
        DataAnalytics,

        [Display(Name = "Mobile Push Notifications")]
        PushNotifications,

        /// <summary>
        /// Lanlato, value 30, is the last member with a Display name. The members below continue
        /// the count, so ASC is 31 and Suprema_fDevicesIntegration is 68.
        /// </summary>
        [Display(Name = "Lanlato")]
        Lanlato,
        ASC,
        AllegionInterface,
        AssaAbloy_Intergration,
        AtmaInterface,
        CCTVCamera,
        CCTVCameras,
        CCTVFaceRecCamera,
        CCTVIntegration,
        CCTV_FaceId,
        DCDDoor,
        DCDIntegration,
        DCDLinkCount,
        DCD_AUTO_DOOR,
        DCD_DOOR,
        Default,
        DistributorCount,
        Door,
        DoorToggleMode,
        Elevator,
        Event_in_GroupControl,
        FaceRecognitionIntegration,
        FireAlarmRelay,
        FossAndFlutter,
        Hardware_AssaAbloy,
        Hardware_DataClueDigital,
        Hardware_Mercury,
        HolidayLength,
        HolidayList,
        HolidayListView,
        HwAndSw,
        Intercom2NMaxUser,
        MacrosUsage,
        MobilePushNotifications,
        MobileServiceCount,
        PanelsBUNS,
        ParkingReader,
        ScuCount,
        Suprema_fDevicesIntegration,
    }
}
