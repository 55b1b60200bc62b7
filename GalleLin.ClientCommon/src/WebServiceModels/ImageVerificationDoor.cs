using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A door whose card events are verified by image.
/// </summary>
public class ImageVerificationDoor
{
    public int ObjectID { get; set; }
    public HardwareType HardwareType { get; set; }
    public int DoorID { get; set; }
}
