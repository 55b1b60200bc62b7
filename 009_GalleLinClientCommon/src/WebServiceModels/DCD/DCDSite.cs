using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD site (controller)
    /// </summary>
    public class DCDSite : BaseHardwareClass
    {
    }
}
