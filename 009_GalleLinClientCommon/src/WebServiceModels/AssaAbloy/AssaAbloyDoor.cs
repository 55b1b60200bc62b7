using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy door
    /// </summary>
    public class AssaAbloyDoor : BaseHardwareOnControllerClass
    {
    }
}
