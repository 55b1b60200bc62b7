using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A group of hot commands sent together.
/// </summary>
public class HotCommandGroup : BaseHardwareClass
{
    private ObservableCollection<HotCommandGroupItem> items = new();
    public ObservableCollection<HotCommandGroupItem> Items
    {
        get { return items; }
        set { Set(ref items, value); }
    }

}
