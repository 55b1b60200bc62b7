using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    /// <summary>
    /// Each state has a plain and a Selected image; the plain value is odd and its Selected partner
    /// is the next even number, e.g. DoorClosed 5 and DoorClosedSelected 6.
    /// </summary>
    public enum FloorMapImageType
    {
        /// <summary>
        /// Zero is kept for Undefined so an unset field never picks a real image.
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
        [Display(Name = "DMP Area Armed")]
        DmpAreaArmed = 29,
        [Display(Name = "DMP Area Armed Selected")]
        DmpAreaArmedSelected = 30,
        [Display(Name = "DMP Zone")]
        DmpZone = 31,
        [Display(Name = "DMP Zone Selected")]
        DmpZoneSelected = 32,
        /// <summary>
        /// Floor 33 and FloorSelected 34 keep the odd and even pairing; new pairs must start at the
        /// next odd value.
        /// </summary>
        [Display(Name = "Floor")]
        Floor = 33,
        [Display(Name = "Floor Selected")]
        FloorSelected = 34
    }
}
