using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Lanlato;

/// <summary>
/// The Lanlato cloud connection.
/// </summary>
public class LanlatoConfiguration : BaseHardwareClass
{

}
