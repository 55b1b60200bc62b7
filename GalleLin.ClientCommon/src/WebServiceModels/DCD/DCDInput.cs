using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD input: a door or elevator alarm point; ParentID is the door or elevator
    /// </summary>
    public class DCDInput : BaseHardwareOnControllerClass
    {
        public object CurrentProperty { get; set; }
        public int DCDHardwareID { get; set; }
        public GalleLin.Common.HardwareType DeviceType { get; set; }
        public string Remark { get; set; }
    }
}
