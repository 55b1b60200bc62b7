using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// A floor map in the tree.
/// </summary>
public class FloorMap : BaseHardwareClass
{

}
