using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Image of a floor map item.
    /// </summary>
    public class FloorMapItemImage
    {
        public FloorMapImageType ImageTypeID { get; set; }
    }
}
