using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD elevator
    /// </summary>
    public class DCDElevator : BaseHardwareOnControllerClass
    {
    }
}
