using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

/// <summary>
/// A MobileLockOne gateway.
/// </summary>
public class MobileLockOneGateway : BaseHardwareClass
{

}
