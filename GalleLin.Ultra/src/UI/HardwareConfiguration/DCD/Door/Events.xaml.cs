/*
 * Builds a selectable list of events for a door or elevator and keeps the bound object's
 * comma-separated SelectedEvents string in step with that list. Each time the window's DataContext
 * changes, the list is cleared and rebuilt from the object's alarms plus the fixed event types,
 * and selected IDs that are no longer listed are dropped. Select-all and invert rewrite
 * SelectedEvents directly from the list's IDs, while the OK and Close buttons only set
 * DialogResult. CollectionCountConverter turns such an ID string into a count for display.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door
{
    /// <summary>
    ///     Interaction logic for Events.xaml
    /// </summary>
    public partial class Events : ThemedWindow
    {
        /// <summary>
        /// Backing list shared by every handler; EventListSource wraps it and sorts its view with
        /// ByNameSorterStandard.
        /// </summary>
        private readonly ObservableCollection<BaseHardwareClass> source;

        public Events()
        {
            // EventListSource and its sorted view are set up before InitializeComponent so they
            // already exist when the XAML is loaded.
            EventListSource = new CollectionViewSource();
            source = new ObservableCollection<BaseHardwareClass>();
            EventListSource.Source = source;
            ((ListCollectionView)EventListSource.View).CustomSort = new ByNameSorterStandard();

            SiteHasOldFirmware = false;
            // PassBackEnabled is read only while the list is built on a DataContext change, so a
            // caller must set it before assigning DataContext for it to take effect.
            PassBackEnabled = false;

            InitializeComponent();
        }

        public CollectionViewSource EventListSource { get; private set; }

        public bool PassBackEnabled { get; set; }

        public bool SiteHasOldFirmware { get; set; }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Joins every listed ID in the underlying collection's order, not the sorted view's;
            // for example IDs 1200, 1202 and 5 give "1200,1202,5".
            var all = string.Join(",", source.Select(item => item.ID));

            // Only a door or elevator DataContext is updated; any other DataContext leaves the
            // selection untouched.
            if (DataContext is DCDDoor)
            {
                ((DCDDoor)DataContext).SelectedEvents = all;
            }
            else if (DataContext is DCDElevator)
            {
                ((DCDElevator)DataContext).SelectedEvents = all;
            }
        }

        private void InvertSelection_Click(object sender, RoutedEventArgs e)
        {
            // Invert keeps the listed IDs that are not currently selected; for example, list
            // {1200, 1202, 5} with selection "1200" becomes "1202,5".
            var totalIds = source.Select(item => item.ID).ToArray();
            if (DataContext is DCDDoor)
            {
                ((DCDDoor)DataContext).SelectedEvents = string.Join(",", totalIds.Except(Converter.StringToArrayOfInt(((DCDDoor)DataContext).SelectedEvents)));
            }
            else if (DataContext is DCDElevator)
            {
                ((DCDElevator)DataContext).SelectedEvents = string.Join(",", totalIds.Except(Converter.StringToArrayOfInt(((DCDElevator)DataContext).SelectedEvents)));
            }
        }

        private void CloseButton_Clicked(object sender, RoutedEventArgs e)
        {
            // A caller using ShowDialog gets false from Close and true from OK.
            DialogResult = false;
            Close();
        }

        private void OKButton_Clicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void PrepareSourceForDoor(DCDDoor door)
        {
            // These suffixes build per-alarm event IDs by text concatenation of the alarm ID, "0"
            // and the suffix.
            const int DE_ALARM_TRIGGERED = 0;
            const int DE_ALARM_OPEN = 1;
            const int DE_ALARM_RESET = 2;
            const int DE_ALARM_SHORT = 3;

            foreach (var alarm in door.Alarms)
            {
                // For alarm ID 12, Triggered becomes "12"+"0"+"0" = 1200 and Reset becomes 1202;
                // int.Parse throws if the joined text exceeds the int range.
                source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_TRIGGERED.ToString()), Name = alarm.Name + " Triggered" });

                // The Open and Shorted/Ground entries exist only in PowerMonitored mode; otherwise
                // each alarm contributes just Triggered and Reset.
                if (door.AlarmMode == DoorAlarmMode.PowerMonitored)
                {
                    source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_OPEN.ToString()), Name = alarm.Name + " Open" });
                }

                source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_RESET.ToString()), Name = alarm.Name + " Reset" });

                if (door.AlarmMode == DoorAlarmMode.PowerMonitored)
                {
                    source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_SHORT.ToString()), Name = alarm.Name + " Shorted/Ground" });
                }
            }

            // The enum value itself is the ID. The four alarm types are skipped because they are
            // covered per alarm above, and any value without a case falls to default and is not
            // listed.
            foreach (int item in Enum.GetValues<DoorEventType>())
            {
                var sourceItem = new BaseHardwareClass { ID = item };
                switch ((DoorEventType)item)
                {
                    case DoorEventType.DE_ALARM_TRIGGERED:
                    case DoorEventType.DE_ALARM_OPEN:
                    case DoorEventType.DE_ALARM_RESET:
                    case DoorEventType.DE_ALARM_SHORT:
                        continue;
                    case DoorEventType.InvalidTime:
                        sourceItem.Name = "Invalid Time";
                        break;
                    case DoorEventType.InvalidUser:
                        sourceItem.Name = "Invalid User";
                        break;
                    // Passback Reject appears only with PassBackEnabled and Valid User Out only
                    // without it, so at most one of the two is ever listed.
                    case DoorEventType.DE_PASSBACK:
                        if (!PassBackEnabled)
                        {
                            continue;
                        }

                        sourceItem.Name = "Passback Reject";

                        break;
                    case DoorEventType.RemoteUnlock:
                        sourceItem.Name = "Remote Unlock";
                        break;
                    case DoorEventType.RequestToExit:
                        sourceItem.Name = "Request to Exit";
                        break;
                    case DoorEventType.DE_TAMPER:
                        sourceItem.Name = "Tamper Alarm";
                        break;
                    case DoorEventType.DE_TAMPER_RESET:
                        sourceItem.Name = "Tamper Alarm Reset";
                        break;
                    case DoorEventType.DE_UNLOCK:
                        sourceItem.Name = "Unlock";
                        break;
                    case DoorEventType.DoorAjar:
                        // Door Ajar is listed only when an alarm numbered 7 exists and its mode is
                        // not NotUsed.
                        var alarmAssigned = door.Alarms.FirstOrDefault(x => x.Number == 7);
                        if (alarmAssigned == null || alarmAssigned.AlarmPointMode == AlarmPointMode.NotUsed)
                        {
                            continue;
                        }

                        sourceItem.Name = "Door Ajar";

                        break;
                    case DoorEventType.ValidUserOut:
                        if (PassBackEnabled)
                        {
                            continue;
                        }

                        sourceItem.Name = "Valid User Out";

                        break;
                    default:
                        continue;
                }

                source.Add(sourceItem);
            }

            // Prunes the stored selection against the rebuilt list. For example, "1200,abc,999"
            // with no 999 listed becomes "1200". Intersect also drops duplicates and keeps the
            // selection's order.
            var totalIds = source.Select(a => a.ID).ToArray();
            // RemoveEmptyEntries makes "" or ",," yield no IDs, and tokens that fail to parse are
            // skipped rather than throwing.
            var currentSourceIds =
                door.SelectedEvents.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => Converter.TryParseInt32(t))
                    .Where(x => x != null)
                    .Select(x => (int)x)
                    .ToArray();

            door.SelectedEvents = string.Join(",", currentSourceIds.Intersect(totalIds));
        }

        private void PrepareSourceForElevator(DCDElevator elevator)
        {
            // Elevator alarms use only two suffixes, so alarm ID 3 yields 300 (Triggered) and 301
            // (Reset).
            const int DE_ALARM_TRIGGERED = 0;
            const int DE_ALARM_RESET = 1;

            foreach (var alarm in elevator.Alarms)
            {
                source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_TRIGGERED.ToString()), Name = alarm.Name + " Triggered" });
                source.Add(new BaseHardwareClass { ID = int.Parse(alarm.ID + "0" + DE_ALARM_RESET.ToString()), Name = alarm.Name + " Reset" });
            }

            // Unlike the door version there is no default case: any other ElevatorEventType value
            // is still added, with its Name left unset.
            foreach (int item in Enum.GetValues<ElevatorEventType>())
            {
                var sourceItem = new BaseHardwareClass { ID = item };
                switch ((ElevatorEventType)item)
                {
                    case ElevatorEventType.DE_ALARM_TRIGGERED:
                    case ElevatorEventType.DE_ALARM_RESET:
                        continue;
                    case ElevatorEventType.DE_BYPASS:
                        sourceItem.Name = "Bypass";
                        break;
                    case ElevatorEventType.BypassReset:
                        sourceItem.Name = "Bypass Reset";
                        break;
                    case ElevatorEventType.InvalidTime:
                        sourceItem.Name = "Invalid Time";
                        break;
                    case ElevatorEventType.InvalidUser:
                        sourceItem.Name = "Invalid User";
                        break;
                    case ElevatorEventType.DE_TAMPER:
                        sourceItem.Name = "Tamper Alarm";
                        break;
                    case ElevatorEventType.DE_TAMPER_RESET:
                        sourceItem.Name = "Tamper Alarm Reset";
                        break;
                    case ElevatorEventType.DE_UNLOCK:
                        sourceItem.Name = "Unlock";
                        break;
                }

                source.Add(sourceItem);
            }

            // Same pruning as for doors, so saved IDs for alarms or events no longer listed are
            // removed from SelectedEvents.
            var totalIds = source.Select(a => a.ID).ToArray();
            var currentSourceIds =
                elevator.SelectedEvents.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => Converter.TryParseInt32(t))
                    .Where(x => x != null)
                    .Select(x => (int)x)
                    .ToArray();

            elevator.SelectedEvents = string.Join(",", currentSourceIds.Intersect(totalIds));
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared first so entries from a previous door or elevator do not remain; for any
            // other DataContext the list stays empty.
            source.Clear();
            if (e.NewValue is DCDDoor)
            {
                PrepareSourceForDoor((DCDDoor)e.NewValue);
            }
            else if (e.NewValue is DCDElevator)
            {
                PrepareSourceForElevator((DCDElevator)e.NewValue);
            }
        }
    }

    /// <summary>
    /// One-way converter that shows how many IDs a comma-separated string holds.
    /// </summary>
    public class CollectionCountConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueAsString = value as string;
            // Null, an empty string or a non-string value all show "0".
            if (string.IsNullOrEmpty(valueAsString))
            {
                return "0";
            }

            return Converter.StringToArrayOfInt(valueAsString).Count().ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing keeps edits to the displayed count from ever flowing back to the
            // source.
            return Binding.DoNothing;
        }

        #endregion
    }
}
