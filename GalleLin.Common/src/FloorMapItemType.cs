/*
 * Numbers the kinds of item that can sit on a floor map, from 0 to 30 with no gaps or repeats, so
 * each stored number maps back to one member and a new kind takes 31. Door through Floor have
 * Display names for shown text.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    /// <summary>
    /// DMP entries carry NotImplemented, so lists filtered on that attribute leave them out.
    /// </summary>
    public enum FloorMapItemType
    {
        Undefined = 0,
        [Display(Name = "Door")]
        Door = 1,
        [Display(Name = "Alarm")]
        Alarm = 2,
        [Display(Name = "Controller")]
        Controller = 3,
        [Display(Name = "CCTV Camera")]
        CctvCamera = 4,

        [Display(Name = "DMP Panel")]
        [NotImplemented]
        DMPPanel = 5,
        [Display(Name = "DMP Area")]
        [NotImplemented]
        DMPArea = 6,
        [Display(Name = "DMP Zone")]
        [NotImplemented]
        DMPZone = 7,

        [Display(Name = "Floor")]
        Floor = 8,
        /// <summary>
        /// AC and every member after it carry no Display attribute, so code reading Display names
        /// finds none for these.
        /// </summary>
        AC = 9,
        AC_Node = 10,
        AccessDoor = 11,
        Anunciator = 12,
        Area = 13,
        CCTV = 14,
        Camera = 15,
        DVR = 16,
        Device = 17,
        ElevatorCallBox = 18,
        Generator = 19,
        Host = 20,
        Inactive = 21,
        Input = 22,
        Intercom = 23,
        IntercomDoorStation = 24,
        None = 25,
        Output = 26,
        Panel = 27,
        ParkingReader = 28,
        Reader = 29,
        Zone = 30,
    }
}
