/*
 * Identifies floor map images for doors, alarms, controllers, cameras, DMP items and floors, each
 * state paired with a Selected form. Values 1 to 34 come in pairs: a state at an odd number, its
 * Selected form one higher, and all of them with Display names. Values 35 to 84 follow the
 * alphabetical order of their names instead, so that pairing does not hold everywhere there.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum FloorMapImageType
    {
        /// <summary>
        /// Zero is the default and names no image.
        /// </summary>
        Undefined = 0,
        [Display(Name = "Door Undefined")]
        DoorUndefined = 1,
        [Display(Name = "Door Undefined Selected")]
        DoorUndefinedSelected = 2,
        [Display(Name = "Door Opened")]
        DoorOpened = 3,
        [Display(Name = "Door Opened Selected")]
        DoorOpenedSelected = 4,
        [Display(Name = "Door Closed")]
        DoorClosed = 5,
        [Display(Name = "Door Closed Selected")]
        DoorClosedSelected = 6,
        [Display(Name = "Door Opened and Locked")]
        DoorOpenedAndLocked = 7,
        [Display(Name = "Door Opened and Locked Selected")]
        DoorOpenedAndLockedSelected = 8,
        [Display(Name = "Door Closed and Locked")]
        DoorClosedAndLocked = 9,
        [Display(Name = "Door Closed and Locked Selected")]
        DoorClosedAndLockedSelected = 10,
        [Display(Name = "Door Offline")]
        DoorOffline = 11,
        [Display(Name = "Door Offline Selected")]
        DoorOfflineSelected = 12,
        /// <summary>
        /// Alarm images start at 13 and keep the same odd and even pairing as the doors above.
        /// </summary>
        [Display(Name = "Alarm Inactive")]
        AlarmInactive = 13,
        [Display(Name = "Alarm Inactive Selected")]
        AlarmInactiveSelected = 14,
        [Display(Name = "Alarm Active")]
        AlarmActive = 15,
        [Display(Name = "Alarm Active Selected")]
        AlarmActiveSelected = 16,
        [Display(Name = "Controller Undefined")]
        ControllerUndefined = 17,
        [Display(Name = "Controller Undefined Selected")]
        ControllerUndefinedSelected = 18,
        [Display(Name = "Controller Online")]
        ControllerOnline = 19,
        [Display(Name = "Controller Online Selected")]
        ControllerOnlineSelected = 20,
        [Display(Name = "Controller Offline")]
        ControllerOffline = 21,
        [Display(Name = "Controller Offline Selected")]
        ControllerOfflineSelected = 22,
        [Display(Name = "Cctv Camera")]
        CctvCamera = 23,
        [Display(Name = "Cctv Camera Selected")]
        CctvCameraSelected = 24,
        [Display(Name = "DMP Panel")]
        DmpPanel = 25,
        [Display(Name = "DMP Panel Selected")]
        DmpPanelSelected = 26,
        [Display(Name = "DMP Area")]
        DmpArea = 27,
        [Display(Name = "DMP Area Selected")]
        DmpAreaSelected = 28,
        /// <summary>
        /// DmpAreaArmed, at 29, is a separate state from DmpArea, at 27, and each has its own
        /// Selected value.
        /// </summary>
        [Display(Name = "DMP Area Armed")]
        DmpAreaArmed = 29,
        [Display(Name = "DMP Area Armed Selected")]
        DmpAreaArmedSelected = 30,
        [Display(Name = "DMP Zone")]
        DmpZone = 31,
        [Display(Name = "DMP Zone Selected")]
        DmpZoneSelected = 32,
        [Display(Name = "Floor")]
        Floor = 33,
        [Display(Name = "Floor Selected")]
        FloorSelected = 34,
        /// <summary>
        /// Area is 35 but AreaSelected is 38, with AreaArmed at 36 and AreaArmedSelected at 37 in
        /// between. Adding one to a base value does not give its Selected form here.
        /// </summary>
        Area = 35,
        AreaArmed = 36,
        AreaArmedSelected = 37,
        AreaSelected = 38,
        /// <summary>
        /// Several ImageSource names have no Selected form, for example CctvCameraImageSource at
        /// 39, ControllerOnlineImageSource at 41 and DoorOpenedAndLockedImageSource at 46.
        /// </summary>
        CctvCameraImageSource = 39,
        ControllerOfflineImageSource = 40,
        ControllerOnlineImageSource = 41,
        ControllerUndefinedImageSource = 42,
        ControllerUndefinedSelectedImageSource = 43,
        DoorClosedImageSource = 44,
        DoorClosedSelectedImageSource = 45,
        DoorOpenedAndLockedImageSource = 46,
        DoorOpenedImageSource = 47,
        DoorOpenedSelectedImageSource = 48,
        DoorUndefinedImageSource = 49,
        DoorUndefinedSelectedImageSource = 50,
        /// <summary>
        /// From here, names end in Image rather than ImageSource. Each Selected form sits one above
        /// its odd-numbered base, for example GeneratorImage at 51 and GeneratorSelectedImage at
        /// 52.
        /// </summary>
        GeneratorImage = 51,
        GeneratorSelectedImage = 52,
        InactiveImage = 53,
        InactiveSelectedImage = 54,
        /// <summary>
        /// Both intercom door station images have no Selected forms, so 56 is not a Selected
        /// variant of 55.
        /// </summary>
        IntercomDoorStationBigImage = 55,
        IntercomDoorStationSmallImage = 56,
        OfflineCameraSmallImage = 57,
        OfflineCameraSmallSelectedImage = 58,
        OfflineDoorImage = 59,
        OfflineDoorSelectedImage = 60,
        OfflineElevatorCallBoxImage = 61,
        OfflineElevatorCallBoxSelectedImage = 62,
        OfflineIntercomImage = 63,
        OfflineIntercomSelectedImage = 64,
        OfflineSmallDoorImage = 65,
        OfflineSmallDoorSelectedImage = 66,
        OnlineAcmDoorImage = 67,
        OnlineAcmDoorSelectedImage = 68,
        OnlineCameraImage = 69,
        OnlineCameraSelectedImage = 70,
        OnlineCameraSmallImage = 71,
        OnlineCameraSmallSelectedImage = 72,
        OnlineDoorImage = 73,
        OnlineDoorSelectedImage = 74,
        OnlineElevatorCallBoxImage = 75,
        OnlineElevatorCallBoxSelectedImage = 76,
        OnlineHostImage = 77,
        OnlineHostSelectedImage = 78,
        OnlineIntercomDoorStationImage = 79,
        OnlineIntercomDoorStationSelectedImage = 80,
        OnlineIntercomImage = 81,
        OnlineIntercomSelectedImage = 82,
        OnlineSmallDoorImage = 83,
        OnlineSmallDoorSelectedImage = 84,
    }
}
