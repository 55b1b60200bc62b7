using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// The state of a device on a floor map.
/// </summary>
public class FloorMapItemStatus
{
    public int ObjectID { get; set; }
    public ObjectType ObjectType { get; set; }
    public FloorMapItemState Status { get; set; }
}
