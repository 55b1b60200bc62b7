/*
 * Describes one device placed on a floor map: which object it is, its kind and state, its X and Y
 * position and its state images, plus flags for selection and mouse capture while editing. Each of
 * these setters goes through the inherited Set; the three auto-properties at the end do not.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// A device placed on a floor map.
/// </summary>
public class FloorMapItem : BaseClass
{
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

    private string fullName;
    public string FullName
    {
        get { return fullName; }
        set { Set(ref fullName, value); }
    }

    private FloorMapItemType itemType;
    public FloorMapItemType ItemType
    {
        get { return itemType; }
        set { Set(ref itemType, value); }
    }

    private FloorMapItemState itemState;
    public FloorMapItemState ItemState
    {
        get { return itemState; }
        set { Set(ref itemState, value); }
    }

    /// <summary>
    /// X and Y are doubles with no range check here, so any value, negative or beyond the image, is
    /// stored as given.
    /// </summary>
    private double x;
    public double X
    {
        get { return x; }
        set { Set(ref x, value); }
    }

    private double y;
    public double Y
    {
        get { return y; }
        set { Set(ref y, value); }
    }

    private bool isSelected;
    public bool IsSelected
    {
        get { return isSelected; }
        set { Set(ref isSelected, value); }
    }

    private bool isMouseCaptured;
    public bool IsMouseCaptured
    {
        get { return isMouseCaptured; }
        set { Set(ref isMouseCaptured, value); }
    }

    /// <summary>
    /// Starts as an empty collection, so a new item has no images rather than a null list.
    /// </summary>
    private ObservableCollection<FloorMapItemImage> images = new();
    public ObservableCollection<FloorMapItemImage> Images
    {
        get { return images; }
        set { Set(ref images, value); }
    }

    public object BaseObject { get; set; }
    public bool IsAltered { get; set; }
    public object State { get; set; }

}
