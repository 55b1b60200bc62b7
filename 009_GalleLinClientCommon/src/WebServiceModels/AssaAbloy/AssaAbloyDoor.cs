using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy door
    /// </summary>
    public class AssaAbloyDoor : BaseHardwareOnControllerClass
    {
        public string ControllerName { get; set; }
        public object DependentDevice { get; set; }
        public bool IsController { get; set; }
        public bool IsUserSelected { get; set; }
        public int MprNumber { get; set; }
    }
}
