using GalleLin.Common;

namespace GalleLin.ReportServerCommon.Models;

/// <summary>
/// An object that can be added to an access level; mapped onto ObjectForAccessLevel.
/// </summary>
public class AccessLevelAvailableObject
{
    public int ObjectID { get; set; }
    public ObjectType ObjectType { get; set; }
}
