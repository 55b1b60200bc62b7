using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Lanlato;

/// <summary>
/// A Lanlato hub.
/// </summary>
public class LanlatoHub : BaseHardwareClass
{

}
