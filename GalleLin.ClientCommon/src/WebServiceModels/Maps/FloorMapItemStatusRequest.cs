using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// A device whose floor map state is asked.
/// </summary>
public class FloorMapItemStatusRequest
{
    public int ObjectID { get; set; }
    public ObjectType ObjectType { get; set; }
}
