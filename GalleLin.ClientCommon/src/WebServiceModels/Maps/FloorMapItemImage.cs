using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// An image of a device on a floor map, for one of its states.
/// </summary>
public class FloorMapItemImage : BaseClass
{
    private FloorMapImageType imageType;
    public FloorMapImageType ImageType
    {
        get { return imageType; }
        set { Set(ref imageType, value); }
    }

    // The client's WPF image (System.Windows.Media.ImageSource), which this library can't name.
    private object imageSource;
    public object ImageSource
    {
        get { return imageSource; }
        set { Set(ref imageSource, value); }
    }

    public object Image { get; set; }
    public object BaseObject { get; set; }
    public bool IsAltered { get; set; }

}
