using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD input: a door or elevator alarm point; ParentID is the door or elevator
    /// </summary>
    public class DCDInput : BaseHardwareOnControllerClass
    {
    }
}
