using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

/// <summary>
/// The MobileLockOne cloud connection.
/// </summary>
public class MobileLockOneConfiguration : BaseHardwareClass
{

}
