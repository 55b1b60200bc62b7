using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A blocked visitor.
/// </summary>
public class VisitorBlocked : BaseHardwareClass
{

}
