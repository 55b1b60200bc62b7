using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD elevator car
    /// </summary>
    public class DCDElevatorCar : BaseHardwareOnControllerClass
    {
    }
}
