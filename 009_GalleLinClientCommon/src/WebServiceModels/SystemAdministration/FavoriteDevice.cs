using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A device on the operator's favourites list (ID and ObjectType name it), with its last known
/// connection state.
/// </summary>
public class FavoriteDevice : BaseClass
{
    private DeviceMapItem.ConnectionState displayState = DeviceMapItem.ConnectionState.Unknown;
    [Newtonsoft.Json.JsonIgnore]
    public DeviceMapItem.ConnectionState DisplayState
    {
        get { return displayState; }
        set { Set(ref displayState, value); }
    }
}
