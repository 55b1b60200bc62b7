/*
 * Editor panel for a DCD floor that is bound as the DataContext. It exposes collection sources for
 * elevators, elevator cars, time periods and tenants, plus relay-mode choices built from an enum,
 * for the XAML to bind to. When a floor is attached, or a different elevator is picked, it
 * refreshes those views so they are re-evaluated against the current floor, and it clears an
 * active time period that no longer suits the floor's tenant. The command buttons send a
 * CommandMessage for the floor on a background task, and Validate pushes the editor values into
 * their binding sources before it checks the elevator.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Floor;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// Interaction logic for Floors.xaml
    /// </summary>
    public partial class Floors : UserControl, IUIType, IValidateForm
    {
        /// <summary>
        /// Set from the Loaded handler by walking up the visual tree, so it is null until then; the
        /// selection handler uses it only through null-conditional access.
        /// </summary>
        ITreeForm parentWindow;
        private readonly GlobalData globalData;

        public CollectionViewSource ElevatorsListSource { get; private set; }
        public CollectionViewSource ElevatorCarsListSource { get; private set; }
        public CollectionViewSource TimeZoneListSource { get; private set; }

        /// <summary>
        /// Holds a single placeholder tenant with ID -1 and an empty name.
        /// </summary>
        public ObservableCollection<Tenant> EmptyTenantSrc { get; private set; }
        public CollectionViewSource TenantsListSource { get; private set; }

        /// <summary>
        /// Holds one entry per FloorRelayMode value, in enum order, each paired with its
        /// description text.
        /// </summary>
        public ObservableCollection<UniversalItem<FloorRelayMode>> LockDeviceTypeSource { get; private set; }

        public UIInterface UIType { get { return UIInterface.hw_dcd_floor; } }

        /// <summary>
        /// Stays Collapsed unless the license lists the Tenants optional feature as enabled.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenants))
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public Floors(GlobalData globalData)
        {
            this.globalData = globalData;

            LockDeviceTypeSource = new ObservableCollection<UniversalItem<FloorRelayMode>>();
            foreach (FloorRelayMode item in Enum.GetValues(typeof(FloorRelayMode)))
            {
                LockDeviceTypeSource.Add(new UniversalItem<FloorRelayMode>(item, AttributeHelper.GetDescriptionAttribute(item)));
            }


            ElevatorsListSource = new CollectionViewSource();
            ElevatorCarsListSource = new CollectionViewSource();
            TimeZoneListSource = new CollectionViewSource();
            TenantsListSource = new CollectionViewSource();

            EmptyTenantSrc = new ObservableCollection<Tenant>();
            EmptyTenantSrc.Add(new Tenant() { ID = -1, Name = "" });

            InitializeComponent();

            // In the designer there are no operator rights to read, so the buttons keep their XAML
            // visibility.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // A missing rights list or a missing entry counts the same as notVisible, so both
                // buttons are hidden.
                var right = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.hw_controller_command);
                if (right == null || right.Right == Rights.notVisible)
                {
                    ExecuteBtn.Visibility = Visibility.Collapsed;
                    MomentaryBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MomentaryBtn.Visibility = Visibility.Visible;

                    //Drop Down is for level commands
                    right = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.dcd_level_command);
                    // The Execute drop-down needs a second right on dcd_level_command, on top of
                    // the controller-command right already checked.
                    if (right == null || right.Right == Rights.notVisible)
                        ExecuteBtn.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, triggers no refresh.
            if (e.NewValue is DCDFloor)
            {
                // When attached to a TabItem chat, we need to make sure all elements are loaded before we can select the appropriate time profile.
                // It may be better to have GlobalData do something similar and create the validation objects at the time of InitAsync. However, for now the cache
                // is loaded async and this code will ensure that we do not get a NULL TimePeriod selected when the form is shown.
                this.Dispatcher.BeginInvoke(() =>
                {
                    // At Loaded priority this runs after pending loading work, so cached lists
                    // filled asynchronously can be in place before the views are refreshed.
                    ListCollectionView view = ElevatorCarsListSource.View as ListCollectionView;
                    if (view != null) view.Refresh();
                    view = TimeZoneListSource.View as ListCollectionView;
                    if (view != null) view.Refresh();
                    // Element 1 of the composite collection is cast to a CollectionContainer whose
                    // Collection is the tenants ListCollectionView.
                    if (TenantListCompositeCollection.Count > 0) { view = (ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection; view.Refresh(); }
                    ActiveTimeZoneList.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();

                    // This is a reference check: if the control was handed another object while
                    // the first pass was queued, the second pass is skipped.
                    if (e.NewValue == DataContext) // We may have changed controls since this async
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            if (TenantListCompositeCollection.Count > 0) { view = (ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection; view.Refresh(); }
                            // Restarting the edit session after the views settle gives the floor a
                            // fresh starting point for any later cancel.
                            if (e.NewValue is DCDFloor floor) { floor.CancelEdit(); floor.BeginEdit(); }
                            // Re-reads the tenant selection from the floor now that the tenant
                            // view has been rebuilt.
                            TenantList.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
                        }, System.Windows.Threading.DispatcherPriority.Loaded);
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        private void ControlWindow_Loaded(object sender, RoutedEventArgs e)
        {
            parentWindow = this.FindParent<ITreeForm>();
        }

        #region Commands
        private void MomentaryBtn_Click(object sender, RoutedEventArgs e)
        {
            SendFloorCommand(HardwareCommands.MomentaryUnlockFloor, 0);
        }
        /// <summary>
        /// Hours is attached only for the timed-unlock and override-lock commands; the other
        /// commands pass 0, and no parameter is added for them.
        /// </summary>
        private void SendFloorCommand(HardwareCommands command, byte Hours)
        {
            var commandMessage = new CommandMessage()
            {
                CommandID = command,
                HardwareType = HardwareType.ioBoard,
                ObjectID = (DataContext as DCDFloor).ID,
                ObjectType = ObjectType.Floor
            };

            if (command == (HardwareCommands.UnlockTimedFloor) || command == (HardwareCommands.OverrideLockTimedFloor) || command == (HardwareCommands.OverrideLockFloor))
            {
                commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.Hours, Hours);
            }

            // The task is not awaited, so the click handler returns at once.
            Task.Run(() => { return this.SendCommandAsync(commandMessage); });
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the context menu to this control before opening it.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is resolved from the app's service provider, and GetValueOrDefault treats
            // a null dialog result as cancelled.
            var window = App.Current.serviceProvider.GetService<OverrideFloorRelay>();

            if (Window.GetWindow(this).ShowChildModal(window).GetValueOrDefault())
            {
                SendFloorCommand(window.SelectedCommand.CommandType, window.SelectedCommand.Hours);
            }
        }
        private void MenuItem_LockDown_Click(object sender, RoutedEventArgs e)
        {
            SendFloorCommand(HardwareCommands.LockDownFloor, 0);
        }
        private void MenuItem_UnlockDown_Click(object sender, RoutedEventArgs e)
        {
            SendFloorCommand(HardwareCommands.UnlockDownFloor, 0);
        }
        #endregion

        private void ElevatorsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var floor = DataContext as DCDFloor;
            var src = ElevatorsListSource.Source as ObservableCollection<DCDElevator>;
            // The elevator is found by the floor's ElevatorID rather than by the list's
            // SelectedItem, so the result follows the bound value.
            DCDElevator elevator = src?.FirstOrDefault(x => x.ID == floor?.ElevatorID);
            if (floor == null || elevator == null) { return; }

            // The floor takes on the elevator's tenant. The view refreshes below depend on this
            // new tenant.
            floor.TenantID = elevator.TenantID;

            ListCollectionView view = TimeZoneListSource.View as ListCollectionView;
            if (view != null) view.Refresh();


            if (TenantListCompositeCollection.Count > 0) { view = (ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection; view.Refresh(); }

            view = ElevatorCarsListSource.View as ListCollectionView;
            if (view != null) view.Refresh();

            // Runs after the refreshes, so the time-period check sees the new tenant.
            ValidateTimePeriods(DataContext as DCDFloor);

            // An ID of int.MaxValue is the case that Validate also treats as a new floor. Here the
            // tree's initializer runs with the updated tenant.
            if (floor.ID == int.MaxValue) parentWindow?.RootTreeSelectedItem?.InitNewObject?.Invoke(floor);
        }

        void ValidateTimePeriods(DCDFloor floor)
        {

            //Verify the current selected time period is correct for this floor's tenant
            if (floor == null || !(TimeZoneListSource.Source is ObservableCollection<TimePeriod> source)) return;
            // First throws when no period has the floor's ID; the catch then leaves
            // ActiveTimePeriodID unchanged.
            try
            {
                TimePeriod pd = source.First(x => x.ID == floor.ActiveTimePeriodID);
                // Example: the period's tenant list holds 3 and 5 and the floor's tenant is 4, so
                // FilterBySite returns false and the ID becomes 0.
                if (!FilterBySite(pd)) floor.ActiveTimePeriodID = 0;
            }
            catch { /* not found */ }
        }

        /// <summary>
        /// A time period passes when its ID is below 1, or its tenant list contains 0, or that list
        /// contains the floor's TenantID.
        /// </summary>
        public bool FilterBySite(object Item)
        {
            //Item = Time Period
            var Profile = Item as TimePeriod;
            var floor = this.DataContext as DCDFloor;

            if (Profile == null) return false;
            // With no floor bound, only periods with an ID below 1 pass.
            if (floor == null) return Profile.ID < 1;

            var tenants = Profile.InTenants.StringToArrayOfInt();
            return (Profile.ID < 1 || (tenants.Contains(0)) || ((floor != null) && (tenants.Contains(floor.TenantID))));
        }


        /// <summary>
        /// Every check runs, even after one fails, so all binding errors are marked at once. The
        /// ECU message box is shown only when no elevator is set.
        /// </summary>
        public bool Validate()
        {
            bool blnSuccess = true;
            var be = FloorNameBox.GetBindingExpression(TextEdit.TextProperty);
            be.UpdateSource();
            if (be.HasError) blnSuccess = false;

            be = AddressBox.GetBindingExpression(SpinEdit.EditValueProperty);
            be.UpdateSource();
            if (be.HasError) blnSuccess = false;

            be = SecondsActiveBox.GetBindingExpression(SpinEdit.EditValueProperty);
            // The SecondsActiveBox binding may be absent, and then its check is skipped.
            be?.UpdateSource();
            if (be != null)
                if (be.HasError) blnSuccess = false;


            // This hard cast requires the DataContext to be a DCDFloor.
            var floor = (DCDFloor)this.DataContext;
            if (floor.ElevatorID < 1)
            {
                ThemedMessageBox.Show("Elevator Floor validation", "ECU is required field.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                blnSuccess = false;
            }

            // For a new floor, the tenant and controller are copied from the selected elevator
            // even if an earlier check failed.
            if (ElevatorsList.SelectedItem is DCDElevator newElevator && floor.ID == int.MaxValue)
            {
                int tenantId = newElevator.TenantID;
                floor.TenantID = tenantId;

                floor.ControllerID = newElevator.ControllerID;
            }
            return blnSuccess;
        }

        #region TenantFilter
        /// <summary>
        /// Shows only the entry whose ID equals the TenantID of the floor's elevator, looked up in
        /// the global cache. Anything else is hidden, and so is everything when the floor or
        /// elevator is missing.
        /// </summary>
        internal bool TenantFilter(object Item)
        {
            var floor = this.DataContext as DCDFloor;
            var written = Item as BaseHardwareClass;
            var src = this.globalData.Cache.Get<DCDElevator>();
            var el = src?.FirstOrDefault(x => x.ID == floor?.ElevatorID);
            if (written == null || floor == null || el == null) return false;

            bool blnDisplay;
            blnDisplay = (written.ID == el.TenantID);

            return blnDisplay;

        }
        #endregion

        #region ElevatorCarFilter
        /// <summary>
        /// A car is shown only when its ControllerID matches that of the elevator selected in the
        /// list; with no selection, no cars are shown.
        /// </summary>
        public bool ElevatorCarFilter(object Item)
        {
            var item = Item as DCDElevatorCar;
            var elevator = ElevatorsList.SelectedItem as DCDElevator;

            return item != null && elevator != null && elevator.ControllerID == item.ControllerID;
        }
        #endregion
    }
}
