/*
 * Edits an operator's event filter by showing every licensed event category with checkable events
 * and copying each category's checked events into the Events collection of the OperatorEventFilter
 * DataContext. A new DataContext, or Cancel, pushes the stored Events back onto the checkboxes
 * while contextChanged suppresses the write-back. Typing into EventFilter restarts a one-shot
 * timer. The timer then refreshes each CollectionViewSource registered when a Grid loaded, and
 * Events_Filter hides events whose names do not match.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using static GalleLin.ClientCommon.EventNamesHelper;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaktionslogik für OperatorEventFilterControl.xaml
    /// </summary>
    public partial class OperatorEventFilterControl : IUIType, IValidateForm, ICancelForm
    {
        /// <summary>
        /// Set on Loaded. The ancestor form's scroll bars are disabled while this control is shown
        /// and set back to Auto on Unloaded.
        /// </summary>
        private ITreeForm? form;
        /// <summary>
        /// Built once in the constructor. The same category objects serve every DataContext, so
        /// their selections must be reset by SetCheckedValues.
        /// </summary>
        private IEnumerable<EventCategory> eventsList;

        public CollectionViewSource EventsSource { get; private set; }

        /// <summary>
        /// True only while SetCheckedValues assigns selections, so the PropertyChanged events it
        /// causes do not rewrite the filter's Events.
        /// </summary>
        private bool contextChanged;

        public static readonly DependencyProperty EventFilterProperty =
            DependencyProperty.Register("EventFilter", typeof(string), typeof(OperatorEventFilterControl), new PropertyMetadata(string.Empty, EventFilterChanged));

        private readonly GlobalData globalData;

        /// <summary>
        /// Holds one entry per loaded Grid, added in Grid_Loaded and removed in Grid_UnLoaded;
        /// ItemsListRefresh refreshes each of them.
        /// </summary>
        private List<CollectionViewSource> eventsSourcesList = new();

        private System.Threading.Timer timerKeyboardDelay;

        public UIInterface UIType => UIInterface.OperatorEventFilterView;

        public string EventFilter
        {
            get => (string)GetValue(EventFilterProperty);
            set => SetValue(EventFilterProperty, value);
        }

        private static void EventFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((OperatorEventFilterControl)d).EventFilterChanged((string)e.NewValue);
        }

        private void EventFilterChanged(string newValue)
        {
            // Due time 450 ms with period -1 makes one refresh fire after the last change. Three
            // keystrokes 200 ms apart give a single refresh 450 ms after the third.
            timerKeyboardDelay.Change(450, -1);
        }

        public OperatorEventFilterControl(GlobalData globalData)
        {
            this.globalData = globalData;
            eventsList = RefillEventList();

            EventsSource = new CollectionViewSource();
            EventsSource.Source = eventsList;
            contextChanged = false;

            // The callback runs on a thread-pool thread, which is why ItemsListRefresh marshals to
            // the dispatcher.
            this.timerKeyboardDelay = new System.Threading.Timer(c =>
            {
                ItemsListRefresh();
            }, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            // The timer already exists here, so an EventFilter value set while the XAML loads can
            // restart it without a null timer.
            InitializeComponent();
        }

        public ObservableCollection<EventCategory> RefillEventList()
        {
            var hardwareTypes = new System.Collections.Generic.List<HardwareType>();

            // Distinct drops repeated values that Enum.GetValues returns for aliased members.
            var allHardwareTypes = Enum.GetValues<HardwareType>().Distinct();

            foreach (var hardwareType in allHardwareTypes)
            {
                // Ignore is skipped whatever the license says.
                if (hardwareType == HardwareType.Ignore)
                    continue;

                if (globalData.License.IsHardwareEnabled(hardwareType))
                {
                    hardwareTypes.Add(hardwareType);
                }
            }

            // Only features flagged as enabled take part in choosing the events.
            var optionalFeatures = globalData.License.OptionalFeatures.Where(x => x.IsEnabled).Select(x => x.Feature);

            var list = EventNamesHelper.GetEvents(hardwareTypes, optionalFeatures);

            return new ObservableCollection<EventCategory>(list);
        }

        public void ItemsListRefresh()
        {
            if (Dispatcher.CheckAccess())
            {
                foreach (var item in eventsSourcesList)
                {
                    item.View.Refresh();
                }
            }
            else
            {
                // Re-posts itself asynchronously on the UI thread and then takes the CheckAccess
                // branch.
                Dispatcher.BeginInvoke(ItemsListRefresh);
            }
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();

            if (form == null)
            {
                // Without an ITreeForm ancestor no category is subscribed, so checkbox changes are
                // not copied into Events.
                return;
            }

            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            foreach (var item in eventsList)
            {
                item.PropertyChanged += item_PropertyChanged;
            }

            form?.ShowHideButtons(this);
        }

        private void item_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (contextChanged)
                return;

            if (sender is not EventCategory eventCategory || DataContext is not OperatorEventFilter operatorEventFilter)
            {
                return;
            }

            // Replaces all entries of this category in Events with the current selection. Category
            // 3 with {5,7} checked and Events (3,2),(4,1) becomes (4,1),(3,5),(3,7).
            var newItems = new ObservableCollection<OperatorEventFilterItem>();
            foreach (int item in eventCategory.SelectedEventsList)
            {
                newItems.Add(new OperatorEventFilterItem
                {
                    EventCategoryID = eventCategory.Category,
                    EventTypeID = (short)item,
                });
            }

            // Walks backwards so RemoveAt does not shift entries that are still to be visited.
            for (int i = operatorEventFilter.Events.Count - 1; i >= 0; i--)
            {
                if (operatorEventFilter.Events[i].EventCategoryID == eventCategory.Category)
                {
                    operatorEventFilter.Events.RemoveAt(i);
                }
            }

            foreach (var item in newItems)
            {
                operatorEventFilter.Events.Add(item);
            }

            // Raised once after the bulk removal and additions.
            operatorEventFilter.RaiseCollectionChanged();
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form != null)
            {
                form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            form = null;

            foreach (var item in eventsList)
            {
                // Unsubscribing keeps a later Loaded from adding a second handler to the same
                // category objects.
                item.PropertyChanged -= item_PropertyChanged;
            }
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is OperatorEventFilter operatorEventFilter)
            {
                // Checks are set before EventFilter is cleared, and the clear starts a refresh
                // that shows every event again.
                SetCheckedValues(operatorEventFilter);

                if (!string.IsNullOrEmpty(EventFilter))
                    EventFilter = string.Empty;
            }
        }

        private void SetCheckedValues(OperatorEventFilter filter)
        {
            contextChanged = true;
            foreach (var item in eventsList)
            {
                // Every category is cleared first, so categories absent from the filter show
                // nothing checked.
                item.SelectedEventsObjList = new List<object>();
            }

            foreach (var item in filter.Events.GroupBy(x => x.EventCategoryID))
            {
                // Categories in Events that are not in eventsList are skipped.
                var last = eventsList.FirstOrDefault(x => x.Category == item.Key);
                if (last != null)
                {
                    last.SelectedEventsObjList = item.Select(element => (object)(int)element.EventTypeID).ToList();
                }
            }

            contextChanged = false;
        }

        private void SelectTotalAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not OperatorEventFilter)
            {
                return;
            }

            // Lazy, so it is re-evaluated for each Contains call. Only events that pass the text
            // filter in loaded grids are selected, and a category with no loaded grid gets an
            // empty selection.
            var visibleItems = eventsSourcesList.SelectMany(x => x.View.Cast<EventType>());

            foreach (var item in eventsList)
            {
                // Each assignment raises PropertyChanged, and item_PropertyChanged writes that
                // category into Events.
                item.SelectedEventsObjList = item.Events.Where(element => visibleItems.Contains(element)).Select(element => (object)element.EventTypeID).ToList();
            }
        }

        private void DeselectTotalAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not OperatorEventFilter)
            {
                return;
            }

            foreach (var item in eventsList)
            {
                item.SelectedEventsObjList = new List<object>();
            }
        }

        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row's EventCategory. All of its events are selected,
            // ignoring the text filter.
            var eventCategory = (EventCategory)((Button)sender).DataContext;

            eventCategory.SelectedEventsObjList = eventCategory.Events.Select(element => (object)element.EventTypeID).ToList();
        }

        private void DeselectAllButton_Click(object sender, RoutedEventArgs e)
        {
            var eventCategory = (EventCategory)((Button)sender).DataContext;

            eventCategory.SelectedEventsObjList = new List<object>();
        }

        public void Cancel()
        {
            if (DataContext is not OperatorEventFilter operatorEventFilter)
                return;

            // Throws away the pending edits and opens a new edit session so later changes can be
            // cancelled again. The checkboxes are then rebuilt from the restored Events.
            operatorEventFilter.CancelEdit();
            operatorEventFilter.BeginEdit();

            SetCheckedValues(operatorEventFilter);
        }

        public bool Validate()
        {
            bool result = true;

            // Only the filter name is checked. UpdateSource pushes the typed text so the binding's
            // validation runs before HasError is read.
            var bindingFilterName = FilterNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            bindingFilterName.UpdateSource();
            if (bindingFilterName.HasError)
                result = false;

            return result;
        }

        private void Events_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is EventType element)
            {
                // Case-insensitive substring match, so "door" accepts "Door Open". An empty or
                // whitespace-only filter accepts every event.
                if (!string.IsNullOrWhiteSpace(EventFilter))
                    e.Accepted = element.Name.Contains(EventFilter, StringComparison.InvariantCultureIgnoreCase);
                else
                    e.Accepted = true;
            }
            else
            {
                // Items that are not EventType are always hidden.
                e.Accepted = false;
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The resource is resolved from this Grid, and Grid_UnLoaded repeats the same lookup
            // to remove and unhook the entry.
            var eventsSource = (CollectionViewSource)(((Grid)sender).FindResource("EventsSourceView"));

            eventsSourcesList.Add(eventsSource);
            eventsSource.Filter += Events_Filter;
        }

        private void Grid_UnLoaded(object sender, RoutedEventArgs e)
        {
            var eventsSource = (CollectionViewSource)(((Grid)sender).FindResource("EventsSourceView"));

            eventsSourcesList.Remove(eventsSource);
            eventsSource.Filter -= Events_Filter;
        }
    }
}
