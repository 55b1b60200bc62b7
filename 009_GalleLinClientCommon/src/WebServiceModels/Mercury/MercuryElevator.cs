using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury elevator
    /// </summary>
    public class MercuryElevator : BaseHardwareOnControllerClass
    {
    }
}
