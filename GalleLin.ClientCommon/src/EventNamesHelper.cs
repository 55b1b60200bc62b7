using System.Reflection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.ClientCommon;

/// <summary>
/// The event catalog for the filters and colors, read from Common's event definitions: a category is an
/// EventStateIDs value (shown with its Description, limited by its HardwareType and OptionalFeature
/// attributes); its events are the ValueIDs of the EventStateValue class of the same name (for example
/// DCDSite.DownloadStatus for DCDSiteDownloadStatus).
/// </summary>
public static class EventNamesHelper
{
    /// <summary>
    /// An event of a category.
    /// </summary>
    public class EventType
    {
        public EventStateIDs EventCategoryID { get; set; }
        public int EventTypeID { get; set; }
        public string Name { get; set; }
        public List<HardwareType> Hardware { get; set; } = new();
    }

    /// <summary>
    /// A category with its events; the Selected lists hold what a screen has checked.
    /// </summary>
    public class EventCategory : System.ComponentModel.INotifyPropertyChanged
    {
        public EventStateIDs Category { get; set; }
        public string Name { get; set; }
        public List<EventType> Events { get; set; } = new();
        public List<int> SelectedEventsList { get; set; } = new();

        private List<object> selectedEventsObjList = new();
        /// <summary>
        /// The checked event type IDs as the event list editor holds them; setting it also sets
        /// SelectedEventsList and tells the listeners.
        /// </summary>
        public List<object> SelectedEventsObjList
        {
            get { return selectedEventsObjList; }
            set
            {
                selectedEventsObjList = value ?? new();
                SelectedEventsList = selectedEventsObjList.Select(x => Convert.ToInt32(x)).ToList();
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(SelectedEventsObjList)));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    private static readonly Dictionary<string, Type> valueEnums = typeof(EventStateValue)
        .GetNestedTypes(BindingFlags.Public)
        .SelectMany(parent => parent.GetNestedTypes(BindingFlags.Public).Select(child => (Name: parent.Name + child.Name, Enum: child.GetNestedType("ValueIDs")))
            .Append((Name: parent.Name, Enum: parent.GetNestedType("ValueIDs"))))
        .Where(x => x.Enum != null)
        .GroupBy(x => x.Name)
        .ToDictionary(x => x.Key, x => x.First().Enum);

    /// <summary>
    /// The categories of the licensed hardware and enabled optional features, with their events.
    /// </summary>
    public static IEnumerable<EventCategory> GetEvents(IEnumerable<HardwareType> hardwareTypes, IEnumerable<OptionalFeatures> optionalFeatures)
    {
        var hardware = hardwareTypes.ToList();
        var features = optionalFeatures.ToList();
        foreach (EventStateIDs category in Enum.GetValues<EventStateIDs>())
        {
            if (category == EventStateIDs.Undefined)
            {
                continue;
            }
            var categoryHardware = category.GetHardwareTypeAttribute().Select(x => x.HardwareType).ToList();
            if (categoryHardware.Count > 0 && !categoryHardware.Any(hardware.Contains))
            {
                continue;
            }
            var feature = AttributeHelper.GetAttribute(typeof(OptionalFeatureAttribute), category) as OptionalFeatureAttribute;
            if (feature != null && !features.Contains(feature.OptionalFeature))
            {
                continue;
            }
            yield return new EventCategory()
            {
                Category = category,
                Name = AttributeHelper.GetDescriptionAttribute(category),
                Events = Events(category.ToString(), categoryHardware),
            };
        }
    }

    /// <summary>
    /// The events of a cardholder's card (its access events).
    /// </summary>
    public static IEnumerable<Enum> CardholderEvents(LicenseInfo license)
    {
        return Enum.GetValues<EventStateValue.Cardholder.AccessStatus.ValueIDs>().Cast<Enum>();
    }

    private static List<EventType> Events(string category, List<HardwareType> hardware)
    {
        if (!valueEnums.TryGetValue(category, out var valueEnum))
        {
            return new();
        }
        return Enum.GetValues(valueEnum).Cast<Enum>().Select(value => new EventType()
        {
            EventTypeID = Convert.ToInt32(value),
            Name = AttributeHelper.GetDescriptionAttribute(value),
            Hardware = hardware,
        }).ToList();
    }
}
