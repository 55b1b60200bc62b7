/*
 * Holds one device entry for the favourites screens: identity fields, names and hardware types
 * that arrive through serialization, plus a selection flag and a display state kept only on the
 * client. Every setter goes through the inherited Set helper.
 */
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A device on the operator's favourites list (ID and ObjectType name it), with its last known
/// connection state.
/// </summary>
public class FavoriteDevice : BaseClass
{
    /// <summary>
    /// DisplayState starts at ConnectionState.Unknown, and because it is excluded from JSON, a
    /// deserialized device also holds Unknown until client code sets it.
    /// </summary>
    private DeviceMapItem.ConnectionState displayState = DeviceMapItem.ConnectionState.Unknown;
    [Newtonsoft.Json.JsonIgnore]
    public DeviceMapItem.ConnectionState DisplayState
    {
        get { return displayState; }
        set { Set(ref displayState, value); }
    }

    private GalleLin.ClientCommon.WebServiceModels.BaseClass baseClass;
    public GalleLin.ClientCommon.WebServiceModels.BaseClass BaseClass
    {
        get { return baseClass; }
        set { Set(ref baseClass, value); }
    }

    private System.DateTime createdTime;
    public System.DateTime CreatedTime
    {
        get { return createdTime; }
        set { Set(ref createdTime, value); }
    }

    /// <summary>
    /// GroupType is a plain int here, unlike the GlobalHardwareType enum that other models use for
    /// group types.
    /// </summary>
    private int groupType;
    public int GroupType
    {
        get { return groupType; }
        set { Set(ref groupType, value); }
    }

    private GalleLin.Common.HardwareType hardwareType;
    public GalleLin.Common.HardwareType HardwareType
    {
        get { return hardwareType; }
        set { Set(ref hardwareType, value); }
    }

    /// <summary>
    /// HardwareTypeID has the same enum type as HardwareType above, but the two are stored
    /// separately and nothing keeps them equal.
    /// </summary>
    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    private bool isSelected;
    public bool IsSelected
    {
        get { return isSelected; }
        set { Set(ref isSelected, value); }
    }

    private int objectID;
    public int ObjectID
    {
        get { return objectID; }
        set { Set(ref objectID, value); }
    }

    private string objectName;
    public string ObjectName
    {
        get { return objectName; }
        set { Set(ref objectName, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }
}
