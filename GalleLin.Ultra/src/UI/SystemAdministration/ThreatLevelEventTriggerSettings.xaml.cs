/*
 * Code-behind for a control that assigns alarm event definitions to the current threat level by
 * adding or removing ThreatLevelEventTrigger entries in the EventTriggers view model. Two
 * CollectionViewSources feed an available list and an assigned list, which AvailableFilter and
 * AssignedFilter check against the trigger collection. Every add or remove, a change of
 * CurrentThreatLevel, and Cancel re-run both filters through RefreshFilters. While loaded, the
 * control hides the host form's New and Delete buttons and saves the form's state, then restores
 * it when unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;
using GalleLin.Ultra.ViewModels.SystemAdministration;

namespace GalleLin.Ultra.UI.SystemAdministration
{

    public partial class ThreatLevelEventTriggerSettings : UserControl, IUIType, IGetDataContext, ICancelForm
    {
        public static readonly DependencyProperty EventTriggersProperty =
        DependencyProperty.Register(
                nameof(EventTriggers),
                typeof(ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings),
                typeof(ThreatLevelEventTriggerSettings),
                new PropertyMetadata(null));

        public CollectionViewSource AvailableAlarmDefinitionSource { get; set; }
        public CollectionViewSource AssignedAlarmDefinitionSource { get; set; }

        public ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings EventTriggers
        {
            get => (ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings)GetValue(EventTriggersProperty);
            set => SetValue(EventTriggersProperty, value);
        }

        /// <summary>
        /// Until this is set, the assigned list shows the triggers for ThreatLevel.Critical.
        /// </summary>
        public static readonly DependencyProperty CurrentThreatLevelProperty =
        DependencyProperty.Register(
                nameof(CurrentThreatLevel),
                typeof(ThreatLevel),
                typeof(ThreatLevelEventTriggerSettings),
                new PropertyMetadata(ThreatLevel.Critical));

        public ThreatLevel CurrentThreatLevel
        {
            get => (ThreatLevel)GetValue(CurrentThreatLevelProperty);
            set => SetValue(CurrentThreatLevelProperty, value);
        }

        private ITreeForm? form;
        private TreeFormState? formState;

        public UIInterface UIType => UIInterface.ThreatLevelEventTriggerSettings;

        public ThreatLevelEventTriggerSettings()
        {
            AvailableAlarmDefinitionSource = new CollectionViewSource();
            AssignedAlarmDefinitionSource = new CollectionViewSource();

            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == CurrentThreatLevelProperty)
            {
                RefreshFilters();
            }
        }

        /// <summary>
        /// Both views are cast to ListCollectionView, so each source must already have a collection
        /// set. The filters are re-evaluated only here, not when triggers change.
        /// </summary>
        private void RefreshFilters()
        {
            ((ListCollectionView)AvailableAlarmDefinitionSource.View).Refresh();
            ((ListCollectionView)AssignedAlarmDefinitionSource.View).Refresh();
        }

        /// <summary>
        /// An event is available only when no trigger names it at any threat level. If
        /// EventTriggers or its trigger list is null, comparing null with false gives false, so
        /// nothing is listed. Items that are not AlarmEventDefinition always pass.
        /// </summary>
        public bool AvailableFilter(object o)
        {
            if (o is not AlarmEventDefinition obj)
            {
                return true;
            }

            return EventTriggers?.ThreatLevelEventTriggers?.Any(
                x => x.EventID == obj.ID) == false;
        }

        /// <summary>
        /// This needs a trigger for both the event and CurrentThreatLevel. For example, with one
        /// trigger for event 5 at Critical, event 5 shows as assigned while Critical is current. At
        /// any other level it appears in neither list, because AvailableFilter still excludes it.
        /// </summary>
        public bool AssignedFilter(object o)
        {
            if (o is not AlarmEventDefinition obj)
            {
                return true;
            }

            return EventTriggers?.ThreatLevelEventTriggers?.Any(
                x => x.EventID == obj.ID && x.ThreatLevelID == CurrentThreatLevel) == true;
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a parent ITreeForm, formState stays null and the Unloaded handler does
            // nothing.
            form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);

            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;

            // The returned state is what the Unloaded handler later passes to RestoreFormState.
            formState = form.SaveAndSetFormState(Visibility.Hidden);
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form == null || formState is null)
            {
                return;
            }

            form.ShowHideButtons(this);

            form.RestoreFormState(formState);
        }

        private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Only a left double-click adds. The handler ignores its sender and args, so null
                // is passed for both.
                AddSelected_Click(null!, null!);
            }
        }

        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            if (AvailableList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (AlarmEventDefinition x in AvailableList.SelectedItems)
            {
                // Each new trigger takes the level that is current at click time. The lists'
                // filters run again once, after the loop.
                EventTriggers.ThreatLevelEventTriggers.Add(new ThreatLevelEventTrigger()
                {
                    EventID = x.ID,
                    ThreatLevelID = CurrentThreatLevel
                });
            }

            RefreshFilters();
        }

        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            // This adds every event currently shown in the filtered available list, not every
            // definition.
            foreach (AlarmEventDefinition alarmEvent in (System.Collections.IEnumerable)AvailableList.Items)
            {
                EventTriggers.ThreatLevelEventTriggers.Add(new ThreatLevelEventTrigger()
                {
                    EventID = alarmEvent.ID,
                    ThreatLevelID = CurrentThreatLevel
                });
            }

            RefreshFilters();
        }

        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            if (AssignedList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (AlarmEventDefinition c in AssignedList.SelectedItems)
            {
                // Removes the first trigger with this event's ID, whatever its threat level. If
                // none matches, null is passed to Remove.
                EventTriggers.ThreatLevelEventTriggers.Remove(
                    EventTriggers.ThreatLevelEventTriggers.FirstOrDefault(
                        x => x.EventID == c.ID));
            }

            RefreshFilters();
        }

        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            // Walks every event shown in the assigned list and removes one trigger per event, the
            // same way RemoveSelected_Click does.
            foreach (AlarmEventDefinition alarmEvent in (System.Collections.IEnumerable)AssignedList.Items)
            {
                EventTriggers.ThreatLevelEventTriggers.Remove(
                    EventTriggers.ThreatLevelEventTriggers.FirstOrDefault(
                        x => x.EventID == alarmEvent.ID));
            }

            RefreshFilters();
        }

        private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                RemoveSelected_Click(null!, null!);
            }
        }

        public void Cancel()
        {
            // This only re-applies both filters, so the lists are redrawn from the triggers
            // EventTriggers holds now.
            RefreshFilters();
        }

        public BaseHardwareClass GetDataContext()
        {
            // Hands the trigger view model to the host as this control's data context.
            return EventTriggers;
        }
    }
}
