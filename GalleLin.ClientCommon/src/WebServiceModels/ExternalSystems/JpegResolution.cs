using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The size of the intercom's camera image.
/// </summary>
public class JpegResolution
{
    public int Width { get; set; }
    public int Height { get; set; }
}
