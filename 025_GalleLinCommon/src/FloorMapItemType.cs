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
        Floor = 8
    }
}
