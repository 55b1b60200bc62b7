/*
 * Holds a floor map's image file and its placed devices; these two setters go through the
 * inherited Set, while the remaining auto-properties do not.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// A floor map with its image and the devices on it.
/// </summary>
public class FloorMapDetailed : BaseHardwareClass
{
    private string floorImageFile;
    public string FloorImageFile
    {
        get { return floorImageFile; }
        set { Set(ref floorImageFile, value); }
    }

    /// <summary>
    /// Starts empty rather than null on a new map, so devices can be added right away.
    /// </summary>
    private ObservableCollection<FloorMapItem> items = new();
    public ObservableCollection<FloorMapItem> Items
    {
        get { return items; }
        set { Set(ref items, value); }
    }

    public object BaseObject { get; set; }
    public bool IsAltered { get; set; }
    public string SubPath { get; set; }
    public object LayoutServiceDto { get; set; }

}
