using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD relay of a relay control device
    /// </summary>
    public class DCDRcdRelay : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        /// <summary>
        /// Relay control device the relay belongs to
        /// </summary>
        public int RCDID { get; set; }
    }
}
