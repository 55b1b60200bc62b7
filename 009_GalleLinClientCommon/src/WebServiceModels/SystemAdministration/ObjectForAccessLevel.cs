using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A device that can go into an access level.
/// </summary>
public class ObjectForAccessLevel : BaseHardwareClass
{

}
