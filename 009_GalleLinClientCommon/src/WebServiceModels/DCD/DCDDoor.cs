using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD door
    /// </summary>
    public class DCDDoor : BaseHardwareOnControllerClass
    {
    }
}
