/*
 * Keeps an operator's event filter as an editable model whose Events list is changed in place, so
 * the same collection instance survives Update and CancelEdit. Update and CancelEdit extend the
 * inherited edit cycle by restoring the events from a source filter.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The events an operator sees.
/// </summary>
public class OperatorEventFilter : BaseHardwareClass
{
    private ObservableCollection<OperatorEventFilterItem> events = new();
    public ObservableCollection<OperatorEventFilterItem> Events
    {
        get { return events; }
        set { Set(ref events, value); }
    }

    /// <summary>
    /// Tells the screens the event list changed as a whole.
    /// </summary>
    public void RaiseCollectionChanged()
    {
        // Raises a change for the Events property name only; the collection's own
        // CollectionChanged event is not raised here.
        RaisePropertyChanged(nameof(Events));
    }

    /// <summary>
    /// Updates data; the events are copied into this filter's own list
    /// </summary>
    /// <param name="source">source to update from</param>
    public override void Update(BaseClass source)
    {
        // The base fields are updated first; if source is not an OperatorEventFilter, only that
        // step runs and Events is left as it was.
        base.Update(source);
        if (source is OperatorEventFilter filter)
        {
            // Clears the existing collection rather than assigning a new one. Passing this filter
            // as its own source leaves Events empty, because the loop then reads the collection
            // that was just cleared.
            Events.Clear();
            foreach (OperatorEventFilterItem item in filter.Events)
            {
                Events.Add(CommonMapper.CloneValueType(item));
            }
        }
    }

    /// <summary>
    /// Cancel edit: restores the name, description and events from Original
    /// </summary>
    public override void CancelEdit()
    {
        // Restores from Original before base.CancelEdit is called; when there is no Original, only
        // the base step runs.
        if (Original != null)
        {
            Update(Original);
        }
        base.CancelEdit();
    }

    /// <summary>
    /// Filters has no initializer, unlike Events, so it is null until it is set.
    /// </summary>
    private System.Collections.Generic.List<int> filters;
    public System.Collections.Generic.List<int> Filters
    {
        get { return filters; }
        set { Set(ref filters, value); }
    }

    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    private bool isNew;
    public bool IsNew
    {
        get { return isNew; }
        set { Set(ref isNew, value); }
    }

    private bool isSaved;
    public bool IsSaved
    {
        get { return isSaved; }
        set { Set(ref isSaved, value); }
    }

    private System.Guid objectGuid;
    public System.Guid ObjectGuid
    {
        get { return objectGuid; }
        set { Set(ref objectGuid, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }

    private int originatorID;
    public int OriginatorID
    {
        get { return originatorID; }
        set { Set(ref originatorID, value); }
    }

    private object source;
    public object Source
    {
        get { return source; }
        set { Set(ref source, value); }
    }
}
