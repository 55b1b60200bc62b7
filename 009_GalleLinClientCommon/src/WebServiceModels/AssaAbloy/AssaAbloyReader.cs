using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy reader
    /// </summary>
    public class AssaAbloyReader : BaseHardwareOnControllerClass
    {
    }
}
