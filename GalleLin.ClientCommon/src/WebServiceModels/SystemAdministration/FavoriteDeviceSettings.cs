using System.Collections.ObjectModel;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The favourites settings of one kind of device (a tab of the Favorite Devices Settings screen):
/// every device of that kind, each marked IsSelected when it is on the operator's favourites list.
/// </summary>
public class FavoriteDeviceSettings : BaseHardwareClass
{
    private GlobalHardwareType globalHardwareType;
    public GlobalHardwareType GlobalHardwareType
    {
        get { return globalHardwareType; }
        set { Set(ref globalHardwareType, value); }
    }

    public ObservableCollection<FavoriteDevice> Devices { get; set; } = new ObservableCollection<FavoriteDevice>();
}
