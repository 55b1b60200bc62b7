using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.BLOB;

/// <summary>
/// An image of a cardholder sent to the server: which image and what to do with it.
/// </summary>
public class CardholderImage
{
    public int CardholderID { get; set; }
    public ImageType ImageType { get; set; }
    public ImageAction ImageAction { get; set; }
}
