using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// A floor map in the tree.
/// </summary>
public class FloorMap : BaseHardwareClass
{

    public object BaseObject { get; set; }
    public bool IsAltered { get; set; }
    public string SubPath { get; set; }
}
