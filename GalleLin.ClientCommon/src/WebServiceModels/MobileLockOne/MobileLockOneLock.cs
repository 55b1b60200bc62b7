using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

/// <summary>
/// A MobileLockOne lock.
/// </summary>
public class MobileLockOneLock : BaseHardwareClass
{

}
