using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Lanlato;

/// <summary>
/// A Lanlato lock.
/// </summary>
public class LanlatoLock : BaseHardwareClass
{

}
