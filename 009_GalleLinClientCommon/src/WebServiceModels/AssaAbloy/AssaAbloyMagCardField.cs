using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

/// <summary>
/// A field of the AssaAbloy magnetic card layout.
/// </summary>
public class AssaAbloyMagCardField : BaseHardwareClass
{

}
