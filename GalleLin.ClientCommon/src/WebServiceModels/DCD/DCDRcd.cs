using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD relay control device
    /// </summary>
    public class DCDRcd : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
    }
}
