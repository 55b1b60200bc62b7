/*
 * Code-behind for a WPF editor of one MercuryDoor, which is held as the DataContext. Thirteen
 * CollectionViewSource properties supply the pick lists, and the filter predicates narrow them by
 * the door's controller: hardware on that controller, time periods shared with its tenant or with
 * tenant 0, and tenants other than its own. When a door becomes the DataContext, or the controller
 * selection changes, FilterCombo refreshes every view. After a controller change it also resets
 * the dependent selections. Validate pushes the bound values to the door and checks the required
 * IDs, and a small converter maps a positive int to true.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using WebServiceModels = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Interaction logic for Doors.xaml
    /// </summary>
    public partial class Doors : UserControl, IValidateForm, IUIType
    {
        #region Filterlogic

        /// <summary>
        /// Single-item collection holding a placeholder entry with ID -1 and an empty name.
        /// </summary>
        public ObservableCollection<BaseHardwareClass> EmptySrc { get; private set; } = new ObservableCollection<BaseHardwareClass>()
            { new BaseHardwareClass() { ID = -1, Name = "" } };

        public CollectionViewSource ControllersSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource RexTimePeriodSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource EgressTimePeriodSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource ContactMonitorSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource LockRelaySource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource InReaderIDSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource UnlockTimePeriodSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource ToggleTimePeriodSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource TenantsListSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource RexSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource EgressSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource SecondaryShuntRelaySource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource OutReaderIDSource { get; private set; } = new CollectionViewSource();

        /// <summary>
        /// Visible only when the license has an enabled EnableTenants feature. Otherwise Hidden,
        /// which unlike Collapsed still reserves layout space.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.EnableTenants))
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
            
        }

        /// <summary>
        /// Accepts an item only when it is on-controller hardware whose ControllerID equals the
        /// door's. Any other object, or a DataContext that is not a door, gives false.
        /// </summary>
        public bool FilterByController(object obj)
        {
            if (obj is BaseHardwareOnControllerClass z && DataContext is MercuryDoor door)
            {
                return door.ControllerID == z.ControllerID;
            }
            return false;
        }

        /// <summary>
        /// Finds the door's controller in ControllersSource's collection and keeps a period whose
        /// InTenantArray holds that controller's TenantID or 0. With TenantID 5, a period with {0}
        /// or {5,7} passes and {3} fails. The result is false when the controller is not found or
        /// the source is not that collection type.
        /// </summary>
        internal bool TimePeriodFilter(object obj)
        {
            if (obj is TimePeriod tp && DataContext is MercuryDoor door)
            {
                if (ControllersSource.Source is ObservableCollection<MercuryController> cmbx)
                {
                    var cont = cmbx.FirstOrDefault(x => x.ID == door.ControllerID);
                    if (cont == null) return false;
                    return tp.InTenantArray.Contains(cont.TenantID) || tp.InTenantArray.Contains(0);
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps every tenant except the one owning the door's controller. With controller TenantID
        /// 5, the tenant with ID 5 is rejected and ID 2 is kept.
        /// </summary>
        internal bool TenantFilter(object obj)
        {
            if (obj is BaseHardwareClass z && DataContext is MercuryDoor door)
            {
                if (ControllersSource.Source is ObservableCollection<MercuryController> cmbx)
                {
                    if (door == null || z == null) return false;
                    var cont = cmbx.FirstOrDefault(x => x.ID == door.ControllerID);
                    if (cont == null) return false;
                    return z.ID != cont.TenantID;
                }
            }
            return false;
        }

        #endregion

        public UIInterface UIType => UIInterface.Hardware_Mercury_Doors;

        private readonly GlobalData globalData;

        public Doors(GlobalData globalData)
        {
            // Assigned before InitializeComponent so that TenantVisibility, which dereferences
            // globalData, can be evaluated once the XAML bindings are created.
            this.globalData = globalData;
            InitializeComponent();
        }

        /// <summary>
        /// Re-runs every view's filter against the door's current ControllerID. With MoveToFirst it
        /// also replaces selections that may belong to the previous controller.
        /// </summary>
        private void FilterCombo(bool MoveToFirst = false)
        {
            MercuryDoor door = DataContext as MercuryDoor;
            // Without a door, the reset steps are turned off, because several of them write to
            // door.
            if (door == null)
            {
                MoveToFirst = false;
            }
            // Each View is cast to ListCollectionView, so a view of any other type throws
            // InvalidCastException.
            ListCollectionView defView = (ListCollectionView)ControllersSource.View;
            defView.Refresh();
            defView = (ListCollectionView)TenantsListSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                // Moves to the first tenant only when the current item's ID equals the TenantID of
                // the door's controller, looked up in the global cache. That is the tenant
                // TenantFilter now excludes.
                if ((defView.CurrentItem as BaseHardwareClass)?.ID == globalData.Cache.Get<MercuryController>()?.FirstOrDefault(x => x.ID == door?.ControllerID)?.TenantID)
                {
                    defView.MoveCurrentToFirst();
                }
            }
            defView = (ListCollectionView)RexSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)RexTimePeriodSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                // Time-period choices are reset by writing 0 to the door's ID, whereas the
                // hardware lists move the view's current item.
                door.RexDisableTimePeriodID = 0;
            }
            defView = (ListCollectionView)EgressSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)EgressTimePeriodSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                door.EgressDisableTimePeriodID = 0;
            }
            defView = (ListCollectionView)ContactMonitorSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)LockRelaySource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)SecondaryShuntRelaySource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)InReaderIDSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)OutReaderIDSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                defView.MoveCurrentToFirst();
            }
            defView = (ListCollectionView)UnlockTimePeriodSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                door.AutoUnlockTimePeriodID = 0;
            }
            defView = (ListCollectionView)ToggleTimePeriodSource.View;
            defView.Refresh();
            if (MoveToFirst)
            {
                door.ToggleTimePeriodID = 0;
            }
        }

        /// <summary>
        /// Refreshes without resetting, so a newly loaded door keeps its stored selections. A
        /// DataContext that is not a door is ignored.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MercuryDoor)
            {
                FilterCombo();
            }
        }

        /// <summary>
        /// A controller change invalidates the readers, relays, inputs and time periods chosen for
        /// the old controller, so they are reset as well.
        /// </summary>
        private void ControllerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterCombo(true);
        }

        public bool Validate()
        {
            var result = true;


            var doorNameBinding = DoorName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // UpdateSource writes the control's value into the door so that binding validation
            // runs and HasError reflects it. A control without a binding makes
            // GetBindingExpression return null, and this line then throws.
            doorNameBinding.UpdateSource();
            if (doorNameBinding.HasError) result = false;

            // Combined with &= so that a failure found earlier is not overwritten by a later
            // success.
            result &= MrAddress.Validate();

            var readerBinding = InReadersList.GetBindingExpression(Selector.SelectedValueProperty);
            readerBinding.UpdateSource();
            if (readerBinding.HasError) result = false;

            var monitorBinding = ContactMonitorList.GetBindingExpression(Selector.SelectedValueProperty);
            monitorBinding.UpdateSource();
            if (monitorBinding.HasError) result = false;

            var lockBinding = LockRelayList.GetBindingExpression(Selector.SelectedValueProperty);
            lockBinding.UpdateSource();
            if (lockBinding.HasError) result = false;


            StringBuilder sbError = new StringBuilder();

            // The direct cast throws if the DataContext is not a MercuryDoor. Any ID below 1
            // counts as unselected, so both 0 and the -1 placeholder fail.
            var door = (MercuryDoor)DataContext;
            if (door.ControllerID < 1) sbError.AppendLine("Controller not selected!");
            if (door.ContactMonitorID < 1) sbError.AppendLine("Contact monitor not selected!");
            if (door.LockRelayID < 1) sbError.AppendLine("Lock relay not selected!");
            if (door.InReaderID < 1) sbError.AppendLine("In reader not selected!");

            string resultMessage = sbError.ToString().Trim();
            // Any collected message shows a dialog and returns false, whatever the binding checks
            // found. Otherwise the binding result is returned.
            if (!string.IsNullOrEmpty(resultMessage))
            {
                this.ShowValidationMessage("Door validation", resultMessage);
                return false;
            }
            return result;
        }
    }

    public class IsFirstManEnabled : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True only for a boxed int above 0. A null, a non-int value or 0 gives false.
            return value is int ival && ival > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: any attempt to convert back throws.
            throw new NotImplementedException();
        }
    }
}
