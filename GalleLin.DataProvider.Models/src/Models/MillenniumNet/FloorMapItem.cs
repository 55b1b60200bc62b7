using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Item placed on a floor map: the object it shows and the kind of item.
    /// </summary>
    public class FloorMapItem
    {
        public ObjectType ObjectTypeID { get; set; }
        public FloorMapItemType ItemTypeID { get; set; }
    }
}
