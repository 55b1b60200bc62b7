/*
 * Gathers hot commands into a group with a command name, a relation ID, a checked flag and a list
 * of IDs; each setter goes through the base class's Set.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A group of hot commands sent together.
/// </summary>
public class HotCommandGroup : BaseHardwareClass
{
    /// <summary>
    /// Starts empty; each HotCommandGroupItem also carries its own GroupID.
    /// </summary>
    private ObservableCollection<HotCommandGroupItem> items = new();
    public ObservableCollection<HotCommandGroupItem> Items
    {
        get { return items; }
        set { Set(ref items, value); }
    }


    private string commandName;
    public string CommandName
    {
        get { return commandName; }
        set { Set(ref commandName, value); }
    }

    private int commandRelationId;
    public int CommandRelationId
    {
        get { return commandRelationId; }
        set { Set(ref commandRelationId, value); }
    }

    private bool isChecked;
    public bool IsChecked
    {
        get { return isChecked; }
        set { Set(ref isChecked, value); }
    }

    /// <summary>
    /// Unlike Items, this list starts as null until assigned.
    /// </summary>
    private System.Collections.Generic.List<int> uOIDs;
    public System.Collections.Generic.List<int> UOIDs
    {
        get { return uOIDs; }
        set { Set(ref uOIDs, value); }
    }
}
