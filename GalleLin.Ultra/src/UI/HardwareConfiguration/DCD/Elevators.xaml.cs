/*
 * Edits the DCDElevator bound as this control's DataContext and opens modal child windows for
 * download, alarms, events, reader settings and firmware upgrade. The alarm and reader windows get
 * their own sorted views over the shared TimeZoneListSource, filtered by FilterBySite so only time
 * periods open to the elevator's tenant are offered. Alarms and events are edited on a clone, and
 * the changes reach the bound elevator only when the child window returns true. An ID of
 * int.MaxValue marks a new elevator: a site change then calls the tree's InitNewObject callback,
 * and Validate copies the selected site's tenant onto the elevator and its alarms.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.ECU;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// Interaction logic for Elevators.xaml
    /// </summary>
    public partial class Elevators : UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// Holds its default value until ControlWindow_Loaded runs, so SiteList_SelectionChanged
        /// reaches it through null-conditional access.
        /// </summary>
        private ITreeForm parentWindow = default!;
        private readonly GlobalData globalData;

        /// <summary>
        /// ValidateTimePeriods casts TimeZoneListSource.Source to
        /// ObservableCollection&lt;TimePeriod&gt;, and the dialog handlers build views over it, so
        /// its Source must be assigned before those run.
        /// </summary>
        public CollectionViewSource SitesListSource { get; private set; }
        public CollectionViewSource TimeZoneListSource { get; private set; }

        public UIInterface UIType => UIInterface.DCD_Elevator;

        public Elevators(GlobalData globalData)
        {
            this.globalData = globalData;

            // The setters are private and raise no change notification, so the instances are
            // created before InitializeComponent, where the XAML bindings read them.
            SitesListSource = new CollectionViewSource();
            TimeZoneListSource = new CollectionViewSource();
            InitializeComponent();

            // A missing rights list or a missing entry for this page gives null, which is treated
            // the same as Browse.
            var right = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.DCD_Elevator)?.Right;
            if (right == null || right == Rights.Browse)
            {
                ExecuteBtn.Visibility = Visibility.Collapsed;
                return;
            }
            ExecuteBtn.Visibility = Visibility.Visible;
        }

        private void ControlWindow_Loaded(object sender, RoutedEventArgs e)
        {
            parentWindow = this.FindParent<ITreeForm>();
        }

        private void FullDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            DCDElevator device = (DCDElevator)DataContext;
            var window = App.Current.serviceProvider.GetService<DownloadDevices>();
            // Passes every cached elevator together with the current elevator's ID.
            window.SetItemsSource(globalData.Cache.Get<DCDElevator>(), device.ID);
            window.SetHeaderText("Select elevator to download");
            window.Hardware = ObjectType.DCDElevator;
            Window.GetWindow(this).ShowChildModal(window);
        }

        private void SiteList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var elevator = DataContext as DCDElevator;
            if (elevator == null)
                return;
            // Re-checks each alarm's ignore time period against the elevator's current TenantID.
            ValidateTimePeriods(elevator);
            // For a new elevator, the root tree item's InitNewObject callback receives the
            // elevator whenever the site changes.
            if (elevator.ID == int.MaxValue)
            {
                parentWindow?.RootTreeSelectedItem?.InitNewObject?.Invoke(elevator);
            }
        }

        private void ValidateTimePeriods(DCDElevator elevator)
        {
            if (elevator == null)
                return;

            var timeZoneSource = (ObservableCollection<TimePeriod>)TimeZoneListSource.Source;
            StringBuilder sb = new StringBuilder();
            foreach (var item in elevator.Alarms)
            {
                // First throws if no time period in the source has the alarm's IgnoreTimePeriodID,
                // so every referenced ID, including 0, must be present.
                var formTimeZone = timeZoneSource.First(x => x.ID == item.IgnoreTimePeriodID);
                if (!FilterBySite(formTimeZone))
                {
                    // Resetting to 0 makes the period pass FilterBySite afterwards, because IDs
                    // below 1 are always accepted.
                    item.IgnoreTimePeriodID = 0;
                    sb.AppendFormat("Ignore Time Period for Alarm with Number {0} was changed{1}", item.Number, Environment.NewLine);
                }
            }
            string message = sb.ToString();
            // The warning appears only if at least one alarm was reset, and it lists one line per
            // alarm.
            if (!string.IsNullOrEmpty(message))
            {
                ThemedMessageBox.Show("Tenant changed", message, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }

        //Filter by Site
        public bool FilterBySite(object Item)
        {
            var timePeriod = Item as TimePeriod;
            var elevator = DataContext as DCDElevator;
            if (timePeriod == null || elevator == null)
                return false;
            // InTenants is a comma list, and entries that don't parse are dropped, e.g. "3,,0,x"
            // gives [3, 0].
            List<int> allowedIDs = timePeriod.InTenants.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(t => Converter.TryParseInt32(t)).Where(x => x.HasValue).Select(x => x.Value).ToList();
            // A tenant ID of 0 in the list opens the period to all tenants. Example: with
            // InTenants "2,5", an elevator whose TenantID is 5 passes and one with 4 does not,
            // unless the period's ID is below 1.
            return timePeriod.ID < 1 || allowedIDs.Contains(0) || allowedIDs.Contains(elevator.TenantID);
        }
        private void AlarmsButton_Click(object sender, RoutedEventArgs e)
        {

            var window = App.Current.serviceProvider.GetService<GalleLin.Ultra.UI.HardwareConfiguration.DCD.ECU.DeviceAlarms>();
            // A new CollectionViewSource gives this dialog its own sort and filter, so the shared
            // source's default view is left unchanged.
            CollectionViewSource cvs = new CollectionViewSource();
            cvs.Source = TimeZoneListSource.Source;
            var lcv = (ListCollectionView)cvs.View;
            lcv.CustomSort = new ByNameSorter();
            lcv.Filter = FilterBySite;
            window.IgnoreTimezoneList.ItemsSource = cvs.View;
            var elevator = DataContext as DCDElevator;
            // The dialog edits a clone in edit mode, so cancelling leaves the bound elevator
            // untouched.
            var alarmContainer = (DCDElevator)elevator!.Clone();
            alarmContainer.BeginEdit();
            window.DataContext = alarmContainer;
            var result = Window.GetWindow(this).ShowChildModal(window);
            if (result == true)
            {
                // Each alarm ID owns two event numbers, id*100 and id*100+1.
                int[] ids = alarmContainer.Alarms.Select(t => t.ID).ToArray();
                List<int> preDefinedEvents = new List<int>();
                foreach(int id in ids)
                {
                    preDefinedEvents.Add(id * 100);
                    preDefinedEvents.Add(id * 100 + 1);
                }
                var savedEvents = new List<int>(Converter.StringToArrayOfInt(alarmContainer.SelectedEvents));
                // Events 0 to 99 are kept as they are. Any other saved event that no current alarm
                // owns is removed. Example: alarm IDs 1 and 3 with SelectedEvents "5,100,200,301"
                // keep 5, 100 and 301 and drop 200.
                preDefinedEvents.AddRange(savedEvents.Where(s => s < 100 & s >= 0));
                var removedAlarms = savedEvents.Except(preDefinedEvents).ToArray();
                if (removedAlarms.Length > 0)
                {
                    foreach (int removed in removedAlarms)
                        savedEvents.Remove(removed);
                    // SelectedEvents is rewritten only when something was removed.
                    alarmContainer.SelectedEvents = string.Join(",", savedEvents);
                }
                // Update copies the edited clone, including the pruned events, back onto the bound
                // elevator.
                elevator!.Update(alarmContainer);
            }
        }

        private void EventsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = App.Current.serviceProvider.GetService<GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door.Events>();
            var elevator = DataContext as DCDElevator;
            var eventcontainer = (DCDElevator)elevator!.Clone();
            window.DataContext = eventcontainer;
            var result = Window.GetWindow(this).ShowChildModal(window);
            if (result == true)
            {
                // Only SelectedEvents is copied back from the clone.
                elevator!.SelectedEvents = eventcontainer.SelectedEvents;
            }
        }

        private void ReaderButton_Click(object sender, RoutedEventArgs e)
        {
            var window = App.Current.serviceProvider.GetService<GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door.Reader>();

            // The toggle option is hidden for elevators.
            window.ToggleModeCheckBox.Visibility = Visibility.Collapsed;

            // Each time zone list gets a separate view, so the two selectors keep separate current
            // items while sharing the same source, sort and filter.
            CollectionViewSource pinCvs = new CollectionViewSource() { Source = TimeZoneListSource.Source };
            var pinLcv = (ListCollectionView)pinCvs.View;
            pinLcv.CustomSort = new ByNameSorter();
            pinLcv.Filter = FilterBySite;
            window.PinOnlyTimezoneList.ItemsSource = pinCvs.View;

            CollectionViewSource pin2Cvs = new CollectionViewSource() { Source = TimeZoneListSource.Source };
            var pin2Lcv = (ListCollectionView)pin2Cvs.View;
            pin2Lcv.CustomSort = new ByNameSorter();
            pin2Lcv.Filter = FilterBySite;
            window.CardOnlyTimezoneList.ItemsSource = pin2Cvs.View;

            // A missing card format cache adds nothing instead of failing.
            foreach (var cardFormat in globalData.Cache.Get<CardFormat>() ?? new ObservableCollection<CardFormat>())
            {
                window.CardFormatSource.Add(cardFormat);
            }

            var elevator = (DCDElevator)DataContext;
            //fill FormatCard selection
            for (int i = 0; i < elevator.CardFormats.Count; i++)
            {
                // SelectedCardFormatSource must already hold at least as many slots as
                // elevator.CardFormats, because slot i gets the ID of the i-th card format.
                window.SelectedCardFormatSource[i].ID = elevator.CardFormats[i];
            }

            // The reader window edits a DCDReaderBlock built from the elevator, and UpdateElevator
            // writes it back with the chosen card formats only when the window returns true.
            window.DataContext = DCDReaderBlock.GetReaderBlock(elevator);
            var result = Window.GetWindow(this).ShowChildModal(window);
            if(result == true) { 
                ((DCDReaderBlock)window.DataContext).UpdateElevator(elevator, window.SelectedCardFormatSource);
            }
        }

        // Validate form on update
        public bool Validate()
        {
            // Every check runs even after one fails, so each invalid field shows its binding error
            // at the same time.
            bool result = true;
            {
                var binding = ECUNameBox.GetBindingExpression(TextEdit.TextProperty);
                // UpdateSource pushes the current editor value into the model so that binding
                // validation runs now.
                binding.UpdateSource();
                if (binding.HasError)
                    result = false;
            }
            {
                var binding = AddressBox.GetBindingExpression(SpinEdit.EditValueProperty);
                binding.UpdateSource();
                if (binding.HasError)
                    result = false;
            }

            var elevator = DataContext as DCDElevator;
            // Without a bound elevator the form is reported as invalid.
            if (elevator == null)
                return false;
            // A ControllerID below 1 means no site is selected, which is reported as a missing
            // Site.
            if(elevator.ControllerID < 1)
            {
                ThemedMessageBox.Show("Elevator validation", "Site is required field.", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                result = false;
            }

            // Only a new elevator takes the selected site's tenant, and that tenant is copied onto
            // each of its alarms.
            if (SiteList.SelectedItem is DCDSite thisSite && elevator.ID == int.MaxValue)
            {
                int controllerSiteTenantID = thisSite.TenantID;
                elevator.TenantID = controllerSiteTenantID;
                foreach (var t in elevator.Alarms)
                {
                    t.TenantID = controllerSiteTenantID;
                }
            }

            return result;
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the context menu to this control before opening it.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = "*.s19",
                Title = "Select firmware to download",
                // Filter firmware files shown in open file dialog
                Filter = "Ecu firmware (*ecu.*.s19)|*ecu.*.s19|Firmware (*.s19)|*.s19|All files (*.*)|*.*",
            };

            // Nothing is uploaded if the dialog is cancelled.
            if (dlg.ShowDialog() == true)
            {
                DCDElevator device = (DCDElevator)DataContext;
                // Looks up the parent tree form at call time instead of using the parentWindow
                // field.
                await App.Current.serviceProvider.GetService<IFirmwareDownloader>()!.UploadFirmware(this.FindParent<ITreeForm>(), device.ID, HardwareType.DCDtype2, ObjectType.DCDElevator, dlg.FileName);
            }
        }
    }
}
