using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury output
    /// </summary>
    public class MercuryOutput : BaseHardwareOnControllerClass
    {
    }
}
