using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury controller
    /// </summary>
    public class MercuryController : BaseHardwareClass
    {
    }
}
