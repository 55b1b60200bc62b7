using GalleLin.Common;
using System.Windows.Media;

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

    private ImageSource imageSource;
    public ImageSource ImageSource
    {
        get { return imageSource; }
        set { Set(ref imageSource, value); }
    }

}
