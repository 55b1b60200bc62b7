/*
 * Provides a modal window for editing the alarms of the door given as DataContext. The alarm list
 * is a sorted view over the door's Alarms collection. Whichever alarm is selected, or a blank new
 * one, becomes the DataContext of the editing panel and is kept inside a BeginEdit session.
 * Leaving an alarm first runs Validate, which snaps the selection back on error and otherwise
 * cancels that alarm's uncommitted edits. Set commits edits with EndEdit and adds new alarms under
 * temporary negative IDs, while the handled flag stops selection changes made in code from
 * re-running the selection logic.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door
{
    /// <summary>
    /// Interaction logic for DeviceAlarms.xaml
    /// </summary>
    public partial class DeviceAlarms : ThemedWindow
    {
        /// <summary>
        /// When true, the selection logic returns at once; it is set around selection changes made
        /// in code so they skip validation and edit setup.
        /// </summary>
        private bool handled;

        public bool IsEmergencyMode
        {
            get { return (bool)GetValue(IsEmergencyModeProperty); }
            set { SetValue(IsEmergencyModeProperty, value); }
        }
        public static readonly DependencyProperty IsEmergencyModeProperty =
            DependencyProperty.Register("IsEmergencyMode", typeof(bool), typeof(DeviceAlarms), new PropertyMetadata(false));

        public ObservableCollection<UniversalItem<AlarmPointMode>> AlarmPointModeSource { get; private set; }
        public CollectionViewSource AlarmListSource { get; private set; }

        public DeviceAlarms()
        {
            // Both collections are assigned before InitializeComponent because these
            // auto-properties raise no change notification, so XAML bindings must find them
            // already set; the mode list gets one entry per AlarmPointMode value, labelled with
            // its description attribute.
            AlarmPointModeSource = new ObservableCollection<UniversalItem<AlarmPointMode>>();
            foreach (AlarmPointMode type in Enum.GetValues(typeof(AlarmPointMode)))
                AlarmPointModeSource.Add(new UniversalItem<AlarmPointMode>(type, type.GetDescriptionAttribute()));

            handled = false;
            AlarmListSource = new CollectionViewSource();
            InitializeComponent();
        }

        private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DCDDoor door = DataContext as DCDDoor;
            if (door == null)
                return;

            // Selecting index 0 raises SelectionChanged for the first sorted alarm, while an empty
            // door calls the list overload directly with empty lists so the panel shows a blank
            // new alarm.
            AlarmListSource.Source = door.Alarms;
            ((ListCollectionView)AlarmListSource.View).CustomSort = new ByNameSorterStandard();
            if (door.Alarms.Count > 0)
            {
                AlarmsList.SelectedIndex = 0;
            }
            else
            {
                AlarmsList_SelectionChanged(new ArrayList(), new ArrayList());
            }
        }

        private void AlarmsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AlarmsList_SelectionChanged(e.AddedItems, e.RemovedItems);
        }

        /// <summary>
        /// Shared by the event handler and by direct calls with empty lists; removed items are
        /// handled before added ones so the old alarm is checked before the panel switches.
        /// </summary>
        private void AlarmsList_SelectionChanged(IList AddedItems, IList RemovedItems)
        {
            if (handled)
                return;

            DCDDoor door = DataContext as DCDDoor;
            if (door == null)
                return;

            //Odselektacja
            if (RemovedItems != null && RemovedItems.Count > 0)
            {
                // Validate returns true when something is wrong, so a faulty alarm keeps the
                // selection; a valid one has its uncommitted edits reverted with CancelEdit and
                // the view refreshed.
                if (Validate())
                {
                    //Powrót do rekordu na ktorym sie znajdowal
                    handled = true;
                    // The handled flag keeps this reassignment from entering the selection logic a
                    // second time.
                    AlarmsList.SelectedItem = RemovedItems[0];
                    handled = false;
                    return;
                }
                else
                {
                    ((DCDDoorAlarm)RemovedItems[0]).CancelEdit();
                    ((ListCollectionView)AlarmListSource.View).Refresh();
                }
            }

            //Selekcja
            if (AddedItems.Count > 0)
            {
                AlarmContainer.DataContext = AddedItems[0];
                // New stays enabled only while the door holds fewer than seven alarms.
                NewBtn.IsEnabled = door.Alarms.Count < 7;
                ((DCDDoorAlarm)AddedItems[0]).BeginEdit();
            }
            else
            {
                // Nothing added means a new alarm is being drafted with ID 0, which the OK handler
                // treats as unsaved; EndEdit then BeginEdit make these prepared values the point
                // CancelEdit returns to, and New is disabled while drafting.
                DCDDoorAlarm data = new DCDDoorAlarm();
                data.PrepareNewAlarm(door);
                data.ID = 0;
                data.ControllerID = door.ControllerID;
                data.TenantID = door.TenantID;
                data.EndEdit();
                data.BeginEdit();
                AlarmContainer.DataContext = data;
                NewBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true when any check fails, not when the alarm is valid. Each UpdateSource pushes
        /// the editor's current value into the alarm so binding validation runs, and every binding
        /// is checked even after an earlier failure.
        /// </summary>
        private bool Validate()
        {
            DCDDoor door = (DCDDoor)DataContext;
            DCDDoorAlarm alarm = (DCDDoorAlarm)AlarmContainer.DataContext;
            bool error = false;

            System.Windows.Data.BindingExpression be = NumberText.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            be.UpdateSource();
            if (be.HasError)
                error = true;

            be = ShuntDelayText.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            be.UpdateSource();
            if (be.HasError)
                error = true;

            be = AjarTimeText.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            be.UpdateSource();
            if (be.HasError)
                error = true;


            string erroMsg = "";


            be = NameText.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            be.UpdateSource();
            if (be.HasError)
            {
                error = true;
            }
            else if (door.Alarms.Count(x => x.Name.ToLower() == alarm.Name.ToLower() && x.ID != alarm.ID) > 0)
            {
                erroMsg = "Alarm with name '" + alarm.Name + "' already exists.";
                error = true;
            }

            // The number check runs whatever the name result was, and both messages are joined
            // with a line break.
            if (door.Alarms.Count(x => x.Number == alarm.Number && x.ID != alarm.ID) > 0)
            {
                if (!string.IsNullOrEmpty(erroMsg))
                    erroMsg += Environment.NewLine;
                erroMsg += "Alarm with Number '" + alarm.Number + "' already exists.";
                error = true;
            }


            // Binding errors alone set error but open no message box; only duplicate messages are
            // shown.
            if (error && !string.IsNullOrEmpty(erroMsg))
            {
                ThemedMessageBox.Show("Door Alarm validation",
                    erroMsg, MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = this,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }

            return error;
        }

        private void AddButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Clearing the selection raises SelectionChanged with the current alarm removed and
            // nothing added, which validates it and then opens a blank new alarm.
            AlarmsList.SelectedIndex = -1;
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (ThemedMessageBox.Show("Alarm deleting...", "Do you really want to delete selected alarm?", MessageBoxButton.YesNo,
                 MessageBoxResult.Yes,
                   new ThemedMessageBoxParameters(MessageBoxImage.Question)
                   {
                       Owner = this,
                       ShowActivated = true,
                       AllowTextSelection = true,
                       WindowStartupLocation = WindowStartupLocation.CenterOwner
                   }) != MessageBoxResult.Yes)
                return;

            DCDDoor door = (DCDDoor)DataContext;
            DCDDoorAlarm alarm = (DCDDoorAlarm)AlarmContainer.DataContext;

            // With several alarms, the removal and clearing run with handled set so the deleted
            // alarm is not validated; selecting index 0 afterwards loads the first remaining alarm
            // with no removed items.
            if (door.Alarms.Count > 1)
            {
                handled = true;
                door.Alarms.Remove(alarm);
                AlarmsList.SelectedIndex = -1;
                handled = false;
                AlarmsList.SelectedIndex = 0;
            }
            else
            {
                door.Alarms.Remove(alarm);
            }
        }

        private void SetButton_Clicked(object sender, RoutedEventArgs e)
        {
            DCDDoor door = (DCDDoor)DataContext;
            DCDDoorAlarm alarm = (DCDDoorAlarm)AlarmContainer.DataContext;

            if (Validate())
                return;

            if (AlarmsList.SelectedItem == null)
            {
                // Unsaved alarms carry negative IDs. ids holds their absolute values ascending, so
                // its last entry is the largest, and the first gap from 1 up to it is reused. IDs
                // -1 and -3 give [1,3], gap 2, new ID -2; IDs -1 and -2 leave no gap, giving
                // -(2+1) = -3; no negative IDs gives -1.
                int[] ids = door.Alarms.Where(d => d.ID < 0).OrderByDescending(d => d.ID).Select(d => -d.ID).ToArray();
                if (ids.Length > 0)
                {
                    int[] ids2 = Enumerable.Range(1, ids[ids.Length - 1]).Except(ids).ToArray();
                    if (ids2.Length > 0)
                        alarm.ID = -ids2[0];
                    else
                        alarm.ID = -(door.Alarms.Count(x => x.ID < 0) + 1);
                }
                else
                    alarm.ID = -1;

                door.Alarms.Add(alarm);
                // Selecting the added alarm raises SelectionChanged with nothing removed, so it
                // skips validation and starts an edit session on it.
                AlarmsList.SelectedItem = alarm;
            }
            else
            {
                // An existing alarm is already in the list; the refresh re-sorts the view after
                // its values changed.
                AlarmListSource.View.Refresh();
            }
            // EndEdit commits the values and BeginEdit opens a new session, so a later Cancel
            // reverts only to this point.
            alarm.EndEdit();
            alarm.BeginEdit();
        }

        private void CancelButton_Clicked(object sender, RoutedEventArgs e)
        {
            // While a new alarm is drafted in a non-empty list, Cancel drops the draft by
            // selecting the first alarm; otherwise it reverts the shown alarm to its last
            // committed values and reopens editing.
            if (AlarmsList.Items.Count > 0 && AlarmsList.SelectedItem == null)
            {
                AlarmsList.SelectedIndex = 0;
            }
            else
            {
                BaseClass data = AlarmContainer.DataContext as DCDDoorAlarm;
                if (data == null)
                    return;
                data.CancelEdit();
                data.BeginEdit();
                return;
            }
        }

        private void OKButton_Clicked(object sender, RoutedEventArgs e)
        {
            DCDDoorAlarm alarm = (DCDDoorAlarm)AlarmContainer.DataContext;
            // Closing is blocked while the shown alarm has uncommitted changes, or while a blank
            // draft with ID 0 is shown for a door that already has alarms; a draft on a door with
            // no alarms may close.
            if (alarm.HasChanges || (alarm.ID == 0 && ((DCDDoor)DataContext).Alarms.Count > 0))
            {
                ThemedMessageBox.Show("Door Alarm configuration",
                    "Save or reject alarm changes before closing window.", MessageBoxButton.OK, MessageBoxResult.OK,
                     new ThemedMessageBoxParameters(MessageBoxImage.Error)
                     {
                         Owner = this,
                         ShowActivated = true,
                         AllowTextSelection = true,
                         WindowStartupLocation = WindowStartupLocation.CenterOwner
                     });
                return;
            }

            DialogResult = true;
            Close();
        }

        private void CloseButton_Clicked(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller the window was closed without confirming, and
            // no pending-change check is made here.
            DialogResult = false;
            Close();
        }
    }
}
