using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A hot command in a group.
/// </summary>
public class HotCommandGroupItem
{
    public int GroupID { get; set; }
    public int HotCommandID { get; set; }
    public string Name { get; set; }
    public HardwareCommands CommandID { get; set; }
    public int ObjectID { get; set; }
    public ObjectType ObjectTypeID { get; set; }
}
