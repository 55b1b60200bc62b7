using GalleLin.Common;
using GalleLin.Ultra.ViewModels.SystemAdministration;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

/// <summary>
/// Where an alarm's notices go.
/// </summary>
public class RoutingTemplate : BaseHardwareClass
{
    private ObservableCollection<RoutingTemplateTarget> targets = new();
    public ObservableCollection<RoutingTemplateTarget> Targets
    {
        get { return targets; }
        set { Set(ref targets, value); }
    }

}
