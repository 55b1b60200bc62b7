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
        RaisePropertyChanged(nameof(Events));
    }
}
