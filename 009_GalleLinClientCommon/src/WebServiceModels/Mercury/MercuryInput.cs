using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury input
    /// </summary>
    public class MercuryInput : BaseHardwareOnControllerClass
    {
    }
}
