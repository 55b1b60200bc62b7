/*
 * A WPF user control for report filters that lets the user pick a hardware type, then a site (a
 * controller) and a device (a door or a floor) on that site. Loading runs as a chain: LoadSites
 * sets both type properties, LoadControllers fills ControllersSource, and LoadDevices fills
 * DevicesSource, whose view only shows devices on the current SiteId. When a type property changes
 * from the UI, its callback restarts the chain at controllers or at devices. While the class sets
 * those properties itself, the ManualChange flag makes the callbacks skip their loads. The
 * constructor hides radio buttons for hardware types the license does not enable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Interaction logic for PointFilter.xaml
    /// </summary>
    public partial class PointFilter : UserControl, IReportFilter, INotifyPropertyChanged, IPointFilter
    {
        private readonly GlobalData globalData;

        private readonly IOperatorCommandHelper operatorCommandHelper;

        /// <summary>
        /// While true, the property-changed callbacks return early, so changes the class makes
        /// itself don't start another load. LoadControllers clears it before calling LoadDevices.
        /// </summary>
        private bool ManualChange = false;

        #region Data Binded Properties

        #region HardwareType

        /// <summary>
        /// Defaults to DCD. Any change to it runs HardwareTypeChanged, which reloads controllers
        /// unless ManualChange is set.
        /// </summary>
        public static readonly DependencyProperty HardwareTypeProperty =
            DependencyProperty.Register("HardwareType", typeof(HardwareType), typeof(PointFilter), new PropertyMetadata(HardwareType.DCD, HardwareTypeChanged));

        public HardwareType HardwareType
        {
            get { return (HardwareType)GetValue(HardwareTypeProperty); }
            set { SetValue(HardwareTypeProperty, value); }
        }

        /// <summary>
        /// This is async void because WPF calls it as a property-changed callback. Passing no IDs
        /// makes the first controller and then the first device current. Devices reload too,
        /// because LoadControllers ends by calling LoadDevices.
        /// </summary>
        private static async void HardwareTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PointFilter o)
            {
                return;
            }

            if (o.ManualChange)
            {
                return;
            }
            // this value is only set when the user selects another type of controller. do what we need to get all the new values in our lists here.
            await o.LoadControllers(null, null);
        }

        #endregion HardwareType

        #region GlobalHardwareType

        /// <summary>
        /// Decides whether LoadDevices calls Load_Doors or Load_Floors. It defaults to Door.
        /// </summary>
        public static readonly DependencyProperty GlobalHardwareTypeProperty =
            DependencyProperty.Register("GlobalHardwareType", typeof(GlobalHardwareType), typeof(PointFilter), new PropertyMetadata(GlobalHardwareType.Door, GlobalHardwareTypeChanged));

        public GlobalHardwareType GlobalHardwareType
        {
            get { return (GlobalHardwareType)GetValue(GlobalHardwareTypeProperty); }
            set { SetValue(GlobalHardwareTypeProperty, value); }
        }

        /// <summary>
        /// Only devices reload here, because the controller list depends only on HardwareType.
        /// </summary>
        private static async void GlobalHardwareTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PointFilter o)
            {
                return;
            }

            if (o.ManualChange)
            {
                return;
            }
            // this value is only set when the user selects another type of device. do what we need to get all the new values in our lists here.
            await o.LoadDevices(null);
        }

        #endregion GlobalHardwareType

        #region SiteId

        /// <summary>
        /// The controller ID that DeviceFilter compares each device's ControllerID against. It
        /// defaults to 0.
        /// </summary>
        public static readonly DependencyProperty SiteIdProperty =
            DependencyProperty.Register("SiteId", typeof(int), typeof(PointFilter), new PropertyMetadata(0, SiteIdChanged));

        public int SiteId
        {
            get { return (int)GetValue(SiteIdProperty); }
            set
            {
                SetValue(SiteIdProperty, value);
            }
        }

        /// <summary>
        /// Refreshing the devices view runs DeviceFilter again, so the device list follows the new
        /// site. SiteName is raised because it is read from the list selection, not stored.
        /// </summary>
        private static void SiteIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PointFilter o)
            {
                return;
            }

            if (o.ManualChange)
            {
                return;
            }

            o.RaisePropertyChanged(nameof(SiteName));
            o.DevicesSource.View?.Refresh();
        }

        /// <summary>
        /// Taken from the selected item in SitesList, not looked up by SiteId. It is empty when
        /// nothing is selected or the item is not a BaseHardwareClass.
        /// </summary>
        public string SiteName
        {
            get
            {
                if (SitesList.SelectedItem is BaseHardwareClass selectedItem)
                {
                    return selectedItem.Name;
                }
                return string.Empty;
            }
        }

        #endregion SiteId

        #region DeviceId

        /// <summary>
        /// It has no change callback. LoadDevices sets it only when the requested ID is in the
        /// filtered view.
        /// </summary>
        public static readonly DependencyProperty DeviceIdProperty =
            DependencyProperty.Register("DeviceId", typeof(int), typeof(PointFilter), new PropertyMetadata(0));

        public int DeviceId
        {
            get { return (int)GetValue(DeviceIdProperty); }
            set { SetValue(DeviceIdProperty, value); }
        }

        /// <summary>
        /// Works like SiteName, but reads the selected item in PointsList.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (PointsList.SelectedItem is BaseHardwareClass selectedItem)
                {
                    return selectedItem.Name;
                }
                return string.Empty;
            }
        }

        #endregion DeviceId

        #endregion Data Binded Properties

        /// <summary>
        /// Both are created before InitializeComponent, so they are not null while the markup is
        /// being built.
        /// </summary>
        public CollectionViewSource ControllersSource { get; private set; }
        public CollectionViewSource DevicesSource { get; private set; }

        public PointFilter(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper)
        {
            this.globalData = globalData;
            this.operatorCommandHelper = operatorCommandHelper;

            ControllersSource = new CollectionViewSource();
            DevicesSource = new CollectionViewSource();
            InitializeComponent();

            operatorCommandHelper.GetAllowedHardwareTypes();

            // disable any hardware types that the client doesn't have licenses for
            foreach (var button in HardwareTypePanel.Children.OfType<RadioButton>())
            {
                // The button's Name is parsed both as a LicenseFeature here and as a HardwareType
                // below. Buttons that map to Default skip the license check.
                var btnFeature = button.Name.ToEnum<LicenseFeature>();
                if (btnFeature == LicenseFeature.Default)
                {
                    continue; // always license enabled
                }

                // The button is collapsed, not just disabled, so it also drops out of the visible
                // count used below.
                if (!globalData.License.IsHardwareEnabled(btnFeature))
                {
                    button.Visibility = Visibility.Collapsed;
                }
            }

            // Setting HardwareType to the first visible button fires HardwareTypeChanged if the
            // value differs from the current one. If no ITreeForm parent is found yet,
            // LoadControllers returns without loading.
            var firstButton = HardwareTypePanel.Children.OfType<RadioButton>().Where(x => x.Visibility == Visibility.Visible).FirstOrDefault();
            if (firstButton != null)
            {
                HardwareType = firstButton.Name.ToEnum<HardwareType>();
            }

            // if there's only 1, hide this panel
            int visibleCount = HardwareTypePanel.Children.OfType<RadioButton>().Count(r => r.Visibility == Visibility.Visible);
            // For example, two visible buttons keep the panel shown; one or none hides it.
            HardwareTypePanel.Visibility = visibleCount <= 1 ? Visibility.Collapsed : Visibility.Visible;
        }
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised so that bound consumers read DeviceId and DeviceName again after the list
        /// selection changes.
        /// </summary>
        private void PointsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(DeviceId));
            RaisePropertyChanged(nameof(DeviceName));
        }
        #endregion Events
        #region Functions
        /// <summary>
        /// The only rule is that a device is selected. Errors are joined one per line into
        /// ErrorTextBox, and the method returns true only when that box ends up collapsed, meaning
        /// there were no errors.
        /// </summary>
        public bool ValidateFilterValues()
        {
            List<string> errorList = new();

            if (PointsList.SelectedItem == null)
            {
                errorList.Add("Device must be selected");
            }

            ErrorTextBox.Text = string.Join(Environment.NewLine, errorList);
            ErrorTextBox.Visibility = errorList.Any() ? Visibility.Visible : Visibility.Collapsed;

            return ErrorTextBox.Visibility == Visibility.Collapsed;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Used to apply given values. Each type is assigned only when it differs from the current
        /// value. ManualChange keeps the assignments that do happen from starting their own loads,
        /// so controllers load exactly once, with the given IDs.
        /// </summary>
        internal async Task LoadSites(
            HardwareType hardwareType,
            GlobalHardwareType globalHardwareType,
            int? SiteID,
            int? DeviceID)
        {
            ManualChange = true; // so that the setters don't all call the load functions

            if (HardwareType != hardwareType)
            {
                HardwareType = hardwareType;
            }

            if (GlobalHardwareType != globalHardwareType)
            {
                GlobalHardwareType = globalHardwareType;
            }

            await LoadControllers(SiteID, DeviceID);

            // Cleared here as well, because LoadControllers returns early without touching the
            // flag when no ITreeForm parent is found.
            ManualChange = false;
        }

        /// <summary>
        /// It needs an ITreeForm ancestor, which is passed twice to Load_Controllers. Without one,
        /// the lists stay as they are.
        /// </summary>
        private async Task LoadControllers(int? SiteID, int? DeviceID)
        {
            var formhwevent = this.FindParent<ITreeForm>();
            if (formhwevent == null)
            {
                return;
            }

            ManualChange = true;

            // Controllers are requested for a one-element list holding the current HardwareType,
            // with an empty list as the last argument.
            ControllersSource.Source = await operatorCommandHelper.Load_Controllers(new List<GalleLin.Common.HardwareType>() { HardwareType }, formhwevent, formhwevent, new List<BaseHardwareClass>());
            ControllersSource.View.SortDescriptions.Clear();
            ControllersSource.View.SortDescriptions.Add(new SortDescription(nameof(BaseHardwareClass.NameWithParent), ListSortDirection.Ascending));
            // SiteID is used only if it appears in the loaded view. For example, SiteID 7 with
            // controllers 3 and 5 falls back to the first sorted entry.
            if (SiteID is not null && ControllersSource.View.Cast<BaseHardwareClass>().Any(x => x.ID == SiteID))
            {
                this.SiteId = (int)SiteID;
            }
            else
            {
                ControllersSource.View.MoveCurrentToFirst();
            }

            ManualChange = false;

            // DeviceID is passed on, so a given device is picked once the device list exists.
            await LoadDevices(DeviceID);
        }

        private async Task LoadDevices(int? DeviceID)
        {
            var formhwevent = this.FindParent<ITreeForm>();
            if (formhwevent == null)
            {
                return;
            }

            // Doors and floors both come back as the device source, so the same sort, filter and
            // selection steps below apply to either.
            if (GlobalHardwareType == GlobalHardwareType.Door)
            {
                DevicesSource.Source = await operatorCommandHelper.Load_Doors(new List<HardwareType>() { HardwareType }, formhwevent, formhwevent, new List<BaseHardwareClass>());
            }
            else
            {
                DevicesSource.Source = await operatorCommandHelper.Load_Floors(new List<HardwareType>() { HardwareType }, formhwevent, formhwevent, new List<BaseHardwareClass>());
            }


            DevicesSource.View.SortDescriptions.Clear();
            DevicesSource.View.SortDescriptions.Add(new SortDescription(nameof(BaseHardwareClass.NameWithParent), ListSortDirection.Ascending));
            // The filter is attached after sorting. From then on, the view holds only devices
            // whose ControllerID equals SiteId.
            DevicesSource.View.Filter = DeviceFilter;

            // The ID is matched against the filtered view, so a device that belongs to a different
            // site is not selected.
            if (DeviceID != null && DevicesSource.View.Cast<BaseHardwareClass>().Any(x => x.ID == DeviceID))
            {
                this.DeviceId = (int)DeviceID;
            }
            else
            {
                DevicesSource.View.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Items that are not a BaseHardwareOnControllerClass are always hidden. For example, with
        /// SiteId 4, only items whose ControllerID is 4 stay visible.
        /// </summary>
        private bool DeviceFilter(object obj)
        {
            if (!(obj is BaseHardwareOnControllerClass doorOnSite))
            {
                return false;
            }
            return doorOnSite.ControllerID == this.SiteId;
        }
        #endregion Functions
    }
}
