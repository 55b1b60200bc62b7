/*
 * Declares a floor type that adds nothing to BaseHardwareClass.
 */
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.ExternalSystems
{
    public class FloorViewModel : BaseHardwareClass
    {
    }
}
