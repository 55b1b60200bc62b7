/*
 * Report filter that combines a hosted TenantFilter with a controller list and, for derived
 * filters, either a door combo or a multi-select door list. LoadLists fetches tenants, controllers
 * and, when asked, doors, and keeps the full lists in fields. FillControllers and FillDoors then
 * rebuild the shown lists from those fields for the current tenant and controller without fetching
 * again. A tenant change refills both lists and a controller change refills the doors, while
 * isLoading stops these refills from raising their own notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Tenant (the TenantFilter) and one of the tenant's controllers; -1 means all. The derived
    /// filters add the doors of the chosen controller (TenantControllerDoorFilter,
    /// TenantSiteDoorsFilter) or list the ATMA sites (TenantAtmaSiteFilter).
    /// </summary>
    public partial class TenantControllerFilter : UserControl, IReportFilter, INotifyPropertyChanged, ITenantControllerFilter
    {
        protected readonly IOperatorCommandHelper operatorCommand;
        private readonly TenantFilter tenantFilter;
        /// <summary>
        /// Sentinel at the top of the controller list; its ID -1 is what ControllerID reports when
        /// all controllers are chosen.
        /// </summary>
        private readonly BaseHardwareClass AllControllers = new BaseHardwareClass { ID = -1, Name = "<All>" };
        /// <summary>
        /// Same sentinel for the door combo; the multi-select list has none, since an empty
        /// selection there means all.
        /// </summary>
        private readonly BaseHardwareClass AllDoors = new BaseHardwareClass { ID = -1, Name = "<All>" };
        /// <summary>
        /// The full lists from the last LoadLists, across all tenants; the shown lists are filtered
        /// copies of them.
        /// </summary>
        private List<BaseHardwareClass> controllers = new List<BaseHardwareClass>();
        private List<BaseHardwareClass> doors = new List<BaseHardwareClass>();
        /// <summary>
        /// Set while the lists are refilled, so only the user's choices are reported.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// The hardware type the lists were loaded for; null for every allowed type.
        /// </summary>
        private HardwareType? hardwareType;

        public TenantControllerFilter(TenantFilter tenantFilter, IOperatorCommandHelper operatorCommand)
        {
            InitializeComponent();

            this.tenantFilter = tenantFilter;
            this.operatorCommand = operatorCommand;
            TenantHolder.Content = tenantFilter;
            tenantFilter.PropertyChanged += TenantFilter_PropertyChanged;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int TenantID => tenantFilter.TenantID;

        public int ControllerID => (ControllersList.SelectedItem as BaseHardwareClass)?.ID ?? -1;

        /// <summary>
        /// A type given to LoadLists wins; otherwise the selected controller's own type is used,
        /// then Unknown when nothing is selected.
        /// </summary>
        public HardwareType HardwareType => hardwareType ?? (ControllersList.SelectedItem as BaseHardwareClass)?.HardwareType ?? HardwareType.Unknown;

        /// <summary>
        /// The chosen door of the single-door list; -1 for all.
        /// </summary>
        protected int SelectedDoorID => (DoorsCombo.SelectedItem as BaseHardwareClass)?.ID ?? -1;

        /// <summary>
        /// The doors chosen in the multi-door list; none means all.
        /// </summary>
        protected List<BaseHardwareClass> SelectedDoors => DoorsList.SelectedItems.OfType<BaseHardwareClass>().ToList();

        public virtual bool ValidateFilterValues()
        {
            return true;
        }

        /// <summary>
        /// Loads the controllers of every allowed hardware type; the door is not shown.
        /// </summary>
        public Task LoadData(ITreeForm? baseWindow, int? tenantID, int? controllerID, int? doorID)
        {
            return LoadLists(baseWindow, tenantID, controllerID, null, null, null);
        }

        /// <summary>
        /// Loads the tenants, the controllers (of the hardware type, or of every allowed type) and,
        /// when a door list is shown, the doors; then selects the saved values.
        /// </summary>
        protected async Task LoadLists(ITreeForm? baseWindow, int? tenantID, int? controllerID, HardwareType? type, bool? multipleDoors, IEnumerable<int>? doorIDs)
        {
            // Without an explicit window, the nearest ITreeForm ancestor is used; if the control
            // is not inside one yet, nothing loads and isLoading is never set.
            baseWindow ??= this.FindParent<ITreeForm>();
            if (baseWindow == null)
            {
                return;
            }

            hardwareType = type;
            isLoading = true;
            try
            {
                await tenantFilter.LoadTenants(baseWindow, tenantID);
                // A null type means every hardware type the operator command helper allows.
                var types = type.HasValue ? new List<HardwareType> { type.Value } : operatorCommand.GetAllowedHardwareTypes();
                controllers = (await operatorCommand.Load_Controllers(types, baseWindow, baseWindow, new List<BaseHardwareClass>())).ToList();
                // With multipleDoors null, no doors are fetched and DoorPanel is not made visible
                // here; true shows the list and false shows the combo.
                if (multipleDoors.HasValue)
                {
                    doors = (await operatorCommand.Load_Doors(types, baseWindow, baseWindow, new List<BaseHardwareClass>())).ToList();
                    DoorPanel.Visibility = Visibility.Visible;
                    DoorsCombo.Visibility = multipleDoors.Value ? Visibility.Collapsed : Visibility.Visible;
                    DoorsList.Visibility = multipleDoors.Value ? Visibility.Visible : Visibility.Collapsed;
                }
                // Controllers are filled before doors because FillDoors reads ControllerID from
                // the new controller selection.
                FillControllers(controllerID ?? -1);
                FillDoors(doorIDs);
            }
            catch (System.Exception ex)
            {
                this.RequestErrorParce(ex);
            }
            finally
            {
                isLoading = false;
            }
        }

        protected void SetNames(string controllerName, string doorName)
        {
            ControllerNameControl.Text = controllerName;
            DoorNameControl.Text = doorName;
        }

        private void FillControllers(int controllerID)
        {
            int tenantID = TenantID;
            // A negative tenant ID means all tenants. For example, tenant 3 keeps only controllers
            // with TenantID 3, sorted by name, and <All> is then inserted at index 0.
            var list = new ObservableCollection<BaseHardwareClass>(controllers.Where(c => tenantID < 0 || c.TenantID == tenantID).OrderBy(c => c.Name));
            list.Insert(0, AllControllers);
            ControllersList.ItemsSource = list;
            // A saved ID missing from the filtered list, such as a controller of another tenant,
            // falls back to <All>.
            ControllersList.SelectedItem = list.FirstOrDefault(c => c.ID == controllerID) ?? AllControllers;
        }

        private void FillDoors(IEnumerable<int>? doorIDs)
        {
            // The panel is made visible only by a LoadLists call that asked for doors.
            if (DoorPanel.Visibility != Visibility.Visible)
            {
                return;
            }

            int controllerID = ControllerID;
            int tenantID = TenantID;
            // The doors of the chosen controller; with all controllers, the doors of the
            // listed ones.
            var controllerIDs = controllers.Where(c => tenantID < 0 || c.TenantID == tenantID).Select(c => c.ID).ToList();
            // Only doors of type BaseHardwareOnControllerClass are kept, since the filter needs
            // their ControllerID.
            var list = doors.OfType<BaseHardwareOnControllerClass>()
                .Where(d => controllerID < 0 ? controllerIDs.Contains(d.ControllerID) : d.ControllerID == controllerID)
                .OrderBy(d => d.Name)
                .Cast<BaseHardwareClass>()
                .ToList();
            var selected = doorIDs?.ToList() ?? new List<int>();

            var comboList = new ObservableCollection<BaseHardwareClass>(list);
            comboList.Insert(0, AllDoors);
            DoorsCombo.ItemsSource = comboList;
            // The combo holds one door, so only the first saved ID counts; for example, IDs [12,
            // 15] select door 12, or <All> if door 12 is not listed.
            DoorsCombo.SelectedItem = comboList.FirstOrDefault(d => selected.Count > 0 && d.ID == selected[0]) ?? AllDoors;

            // Both door controls are filled whichever one is visible.
            DoorsList.ItemsSource = list;
            DoorsList.SelectedItems.Clear();
            foreach (var door in list.Where(d => selected.Contains(d.ID)))
            {
                DoorsList.SelectedItems.Add(door);
            }
        }

        /// <summary>
        /// Ignored while loading, because LoadLists fills the lists itself once the tenants are
        /// loaded.
        /// </summary>
        private void TenantFilter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            // The chosen controller and doors may not belong to the new tenant, so both reset to
            // <All>. isLoading stays set during the refill so its selection changes stay silent,
            // and a single TenantID notification follows.
            isLoading = true;
            FillControllers(-1);
            FillDoors(null);
            isLoading = false;
            RaisePropertyChanged(nameof(TenantID));
        }

        private void ControllersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            // The door selection resets because the previous doors may belong to another
            // controller.
            isLoading = true;
            FillDoors(null);
            isLoading = false;
            RaisePropertyChanged(nameof(ControllerID));
        }

        private void Doors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            // Raised for a change in either door control.
            RaisePropertyChanged("DoorIDs");
        }
    }
}
