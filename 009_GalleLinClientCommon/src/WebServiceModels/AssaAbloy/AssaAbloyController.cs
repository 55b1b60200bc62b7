using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy controller
    /// </summary>
    public class AssaAbloyController : BaseHardwareClass
    {
    }
}
