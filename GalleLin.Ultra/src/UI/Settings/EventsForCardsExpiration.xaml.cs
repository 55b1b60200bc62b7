/*
 * Shows two lists for choosing which cardholder event types are assigned to the card expiration
 * settings held in DataContext. The constructor fills a CollectionViewSource with every cardholder
 * event the license allows, and AvailableListFilter hides the ones already in AssignedEvents. Each
 * add or remove handler changes AssignedEvents directly and then calls RefreshFilter, so an event
 * shows in the available list only while it is not assigned. While loaded, the control adjusts the
 * parent tree form's buttons, and it restores the saved form state on unload. GetDataContext ends
 * the edit on the settings held in the form's cache and returns them.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;

#endregion

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    ///     Interaction logic for EventsForCardsExpiration.xaml
    /// </summary>
    public partial class EventsForCardsExpiration : IGetDataContext, IUIType, ICancelForm
    {
        /// <summary>
        /// Parent tree form, looked up on first use and cleared on unload so the next Loaded
        /// searches for it again.
        /// </summary>
        private ITreeForm form;
        /// <summary>
        /// State returned by SaveAndSetFormState on load and handed back to RestoreFormState on
        /// unload.
        /// </summary>
        private TreeFormState FormState;

        public UIInterface UIType => UIInterface.AlarmsAndWorkflows_EventsForCardsExpiration;

        public CollectionViewSource AvailableListSource { get; private set; }

        public EventsForCardsExpiration(GlobalData globalData)
        {
            AvailableListSource = new CollectionViewSource();
            var _allEvents = new List<UniversalItem<short>>();

            foreach (var eventId in EventNamesHelper.CardholderEvents(globalData.License))
            {
                // Each event becomes an item whose ID is the event value converted to short and
                // whose text is its description attribute.
                _allEvents.Add(new UniversalItem<short>(Convert.ToInt16(eventId),
                    AttributeHelper.GetDescriptionAttribute(eventId)));
            }

            AvailableListSource.Source = _allEvents;

            // Runs after the source is filled, so anything bound to AvailableListSource during
            // initialization already sees the full event list.
            InitializeComponent();
        }

        private void RefreshFilter()
        {
            var view = (ListCollectionView)AvailableListSource.View;

            // When no view exists yet, there is nothing to filter.
            if (view != null)
            {
                // Clearing and then reassigning the filter makes the view run AvailableListFilter
                // again over every event, which picks up changes to AssignedEvents.
                view.Filter = null;
                view.Filter = AvailableListFilter;
            }
        }

        private bool AvailableListFilter(object obj)
        {
            // Without settings in DataContext every event is hidden, so the available list stays
            // empty until settings arrive.
            if (DataContext is not EventsForCardsExpirationSettings settings ||
                obj is not UniversalItem<short> eventType)
            {
                return false;
            }

            // Matching uses EventTypeID alone; for example, once type 5 is assigned, the item with
            // ID 5 disappears from the available list.
            if (settings.AssignedEvents.Any(x => x.EventTypeID == eventType.ID))
            {
                return false;
            }

            return true;
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            form ??= this.FindParent<ITreeForm>();

            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = form.NewButtonControl.Visibility = Visibility.Collapsed;
            // The returned state is kept so that Unloaded can put the form back as it was.
            FormState = form.SaveAndSetFormState(Visibility.Collapsed);
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form == null)
            {
                return;
            }

            form.RestoreFormState(FormState);
            form = null;
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // New settings bring a different AssignedEvents, so the available list is filtered
            // again against them.
            if (e.NewValue is EventsForCardsExpirationSettings)
            {
                RefreshFilter();
            }
        }

        private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Null arguments are fine here because AddSelected_Click uses neither of them.
                AddSelected_Click(null, null);
            }
        }

        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            if (AvailableList.SelectedItems.Count == 0)
            {
                return;
            }

            if (DataContext is not EventsForCardsExpirationSettings settings)
            {
                return;
            }

            foreach (var id in AvailableList.SelectedItems.OfType<UniversalItem<short>>())
            {
                // Every new key gets the Cardholder category, matching the cardholder events that
                // the constructor listed.
                settings.AssignedEvents.Add(new AlarmEventKey
                {
                    EventCategoryID = EventStateIDs.Cardholder,
                    EventTypeID = id.ID
                });
            }

            // Filtering again removes the events just added from the available list.
            RefreshFilter();
        }

        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            if (DataContext is not EventsForCardsExpirationSettings settings)
            {
                return;
            }

            // Takes the list's current items; the refresh afterwards hides all of them at once.
            foreach (var id in AvailableList.Items.OfType<UniversalItem<short>>())
            {
                settings.AssignedEvents.Add(new AlarmEventKey
                {
                    EventCategoryID = EventStateIDs.Cardholder,
                    EventTypeID = id.ID
                });
            }

            RefreshFilter();
        }

        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            if (AssignedList.SelectedItems.Count == 0)
            {
                return;
            }

            if (DataContext is not EventsForCardsExpirationSettings settings)
            {
                return;
            }

            // The selected items are copied first because removing them from AssignedEvents can
            // change AssignedList.SelectedItems while it is being enumerated.
            var keysToRemove = new List<AlarmEventKey>();

            foreach (AlarmEventKey assignedItem in AssignedList.SelectedItems)
            {
                keysToRemove.Add(assignedItem);
            }

            foreach (var item in keysToRemove)
            {
                settings.AssignedEvents.Remove(item);
            }

            keysToRemove.Clear();
            RefreshFilter();
        }

        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            if (DataContext is not EventsForCardsExpirationSettings settings)
            {
                return;
            }

            // Removes entries from the front until none are left; on an empty collection the loop
            // is skipped and the method only filters again.
            while (settings.AssignedEvents.Count > 0)
            {
                settings.AssignedEvents.RemoveAt(0);
            }

            RefreshFilter();
        }

        private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Null arguments are fine here because RemoveSelected_Click uses neither of them.
                RemoveSelected_Click(null, null);
            }
        }

        public void Cancel()
        {
            // Filters again so the available list matches whatever AssignedEvents holds after the
            // cancel.
            RefreshFilter();
        }

        public BaseHardwareClass GetDataContext()
        {
            // Requires the selected root tree item's cache to be an EventsForCardsExpirationCache
            // that has already loaded its settings.
            form ??= this.FindParent<ITreeForm>();
            var cache = form.RootTreeSelectedItem.Cache as EventsForCardsExpirationCache;
            // The pending edit is ended before the settings are handed back.
            cache.EventsForCardsExpiration.EndEdit();
            return cache.EventsForCardsExpiration;
        }
    }
}
