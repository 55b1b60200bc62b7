/*
 * Holds a routing template, whose Targets notify through Set while the remaining members are plain
 * auto-properties without notices.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

/// <summary>
/// Where an alarm's notices go.
/// </summary>
public class RoutingTemplate : BaseHardwareClass
{
    /// <summary>
    /// Starts as an empty collection. Adding or removing items does not run this setter; only
    /// assigning a new collection raises PropertyChanged.
    /// </summary>
    private ObservableCollection<RoutingTemplateTarget> targets = new();
    public ObservableCollection<RoutingTemplateTarget> Targets
    {
        get { return targets; }
        set { Set(ref targets, value); }
    }

    public int Cy { get; set; }
    public bool IsInherited { get; set; }
    public object Owner { get; set; }
    public object OwnerClass { get; set; }
    /// <summary>
    /// Nothing shown keeps this list in step with Targets.
    /// </summary>
    public List<RoutingTemplateTarget> RoutingTemplateTarget_List { get; set; }

}
