/*
 * A WPF user control that edits a DCD elevator car bound through its DataContext. Validate pushes
 * pending editor values into their bindings, requires a site (ControllerID of 1 or more), and
 * copies the tenant from the selected site onto a car whose ID is int.MaxValue. Changing the site
 * filters the floors view to floors whose elevator shares the car's ControllerID; this relies on
 * ElevatorsCache being filled by the caller. Buttons open a download window, a firmware upload and
 * a context menu, using services from the application's service provider.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public partial class ElevatorCars : UserControl, IUIType, IValidateForm
    {
        /// <summary>
        /// Its cache supplies every elevator car listed in the download window.
        /// </summary>
        private readonly GlobalData globalData;
        public CollectionViewSource FloorsListSource { get; private set; }
        public CollectionViewSource SitesListSource { get; private set; }
        /// <summary>
        /// FloorsFilter matches floors against this collection; while it is null, every floor is
        /// rejected.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDElevator> ElevatorsCache { get; set; }
        /// <summary>
        /// Both view sources are created before InitializeComponent, so they already exist when the
        /// markup loads.
        /// </summary>
        public ElevatorCars(GlobalData globalData)
        {
            this.globalData = globalData;
            SitesListSource = new();
            FloorsListSource = new();
            InitializeComponent();
        }
        public Common.UIInterface UIType => Common.UIInterface.ElevatorCars;
        public bool Validate()
        {
            // Every check still runs after an earlier one fails, so all errors show in one pass.
            bool allValid = true;
            var taskExpression4 = ELevatorCarNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // UpdateSource writes the editor text to the source now, so binding validation runs
            // and HasError reflects it.
            taskExpression4.UpdateSource();
            if (taskExpression4.HasError)
            {
                allValid = false;
            }
            var taskExpression3 = AddressBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            taskExpression3.UpdateSource();
            if (taskExpression3.HasError)
            {
                allValid = false;
            }

            var elevator = (ClientCommon.WebServiceModels.DCD.DCDElevatorCar)DataContext;
            // A ControllerID of 0 or less means no site is chosen.
            if (elevator.ControllerID < 1)
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Elevator Car validation", "Site is required field.", MessageBoxButton.OK, System.Windows.MessageBoxResult.OK,
                    new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                allValid = false;
            }

            // The tenant is copied only for the int.MaxValue car with a site selected, and this
            // happens even if an earlier check failed.
            if (SiteList.SelectedItem is ClientCommon.WebServiceModels.DCD.DCDSite && elevator.ID == int.MaxValue)
            {
                int tenantId = ((ClientCommon.WebServiceModels.DCD.DCDSite)SiteList.SelectedItem).TenantID;
                elevator.TenantID = tenantId;
            }
            return allValid;
        }

        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var data = e.NewValue;
            if (data is ClientCommon.WebServiceModels.DCD.DCDElevatorCar item)
            {
                // Refreshing reapplies the floor filter against the newly bound car's
                // ControllerID.
                if (FloorsListSource.View is ListCollectionView listView)
                {
                    listView.Refresh();
                }
                // Deferred to ContextIdle so bindings settle first; this discards any pending edit
                // and starts a fresh edit session.
                Dispatcher.BeginInvoke(() =>
                {
                    item.CancelEdit(); 
                    item.BeginEdit();
                },
                System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void SiteList_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (FloorsListSource.View is ListCollectionView listView)
            {
                if (DataContext is ClientCommon.WebServiceModels.DCD.DCDElevatorCar item)
                {
                    // Floors are cleared only when a previous site was deselected, so an initial
                    // selection keeps the stored floors.
                    if (e?.RemovedItems?.Count > 0)
                    {
                        item.SelectedFloors = string.Empty;
                    }
                }
                // The filter is reset and set again only if a site was added, so clearing the site
                // shows all floors.
                listView.Filter = null;
                if (e?.AddedItems.Count > 0)
                {
                    listView.Filter = new Predicate<object>(FloorsFilter);
                }
            }
            if (DataContext is not ClientCommon.WebServiceModels.DCD.DCDElevatorCar item2) return;
            if (item2.ID == int.MaxValue)
            {
                // Any null link in this chain skips the InitNewObject callback.
                this.FindParent<ITreeForm>()?.RootTreeSelectedItem?.InitNewObject?.Invoke(item2);
            }
        }
        public bool FloorsFilter(object Item)
        {
            if (Item is ClientCommon.WebServiceModels.DCD.DCDFloor floor && DataContext is ClientCommon.WebServiceModels.DCD.DCDElevatorCar elevator)
            {
                // Example: a floor with ElevatorID 7 shows only if the cache holds elevator 7
                // whose ControllerID equals the car's.
                return ElevatorsCache?.Any(x => x.ID == floor.ElevatorID && x.ControllerID == elevator.ControllerID) ?? false;
            }
            return false;
        }
        private void FullDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var elevatorCar = (ClientCommon.WebServiceModels.DCD.DCDElevatorCar)this.DataContext;
            var downloadWindow = ((App)Application.Current).serviceProvider.GetService<DownloadDevices>();
            // The window gets every cached elevator car together with this car's ID.
            downloadWindow.SetItemsSource(globalData.Cache.Get<ClientCommon.WebServiceModels.DCD.DCDElevatorCar>(), elevatorCar.ID);
            downloadWindow.SetHeaderText("Select elevator car to download");
            downloadWindow.Hardware = Common.ObjectType.DCDElevatorCar;
            Window.GetWindow(this).ShowChildModal(downloadWindow);
        }
      
        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // Without a parent tree form the upload is not offered at all.
            ITreeForm treeForm = this.FindParent<ITreeForm>();
            if (treeForm is null)
            {
                return;
            }
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                DefaultExt = "*.s19",
                Title = "Select firmware to download",
                Filter = "Net.Ecd firmware (*.s19)|net.ecd.*.s19;net.ecu.download.*.s19|Firmware (*.s19)|*.s19|All files (*.*)|*.*"
            };
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns false or null on cancel; only true continues.
            if (result == true)
            {
                var elevator = (ClientCommon.WebServiceModels.DCD.DCDElevatorCar)((FrameworkElement)this).DataContext;
                var firmwareDownloader = ((App)Application.Current).serviceProvider
                    .GetService<IFirmwareDownloader>();

                // Uploads the chosen file for this car's ID as Board hardware.
                await firmwareDownloader.UploadFirmware(
                    treeForm,
                    elevator.ID,
                    Common.HardwareType.Board,
                    Common.ObjectType.DCDElevatorCar,
                    openFileDialog.FileName);
            }
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the menu to this control before opening it.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

       
    }
}
