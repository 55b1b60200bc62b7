/*
 * Edits one Assa Abloy door that is set as the control's DataContext, offering readers, time
 * periods, access modes and tenants to pick from. The constructor builds the collection view
 * sources and lists as the control is created. ReaderFilter, TimePeriodFilter and TenantFilter are
 * object predicates that keep or drop each candidate item. Changing the selected reader refreshes
 * the time period views and the second tenant collection, because their filters depend on that
 * reader. When a new door arrives as DataContext, a deferred step cancels its pending edits and
 * runs the same refresh. Validate pushes the name and reader bindings and reports whether either
 * has an error.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    public partial class Doors : UserControl, IValidateForm, IUIType
    {
        private readonly GlobalData globalData;
        /// <summary>
        /// Filled from the cache on the first ReaderFilter call and not reloaded while it stays
        /// non-null.
        /// </summary>
        private ObservableCollection<AssaAbloyDoor> doors;
        public Doors(GlobalData globalData)
        {
            this.globalData = globalData;
            this.TenantsListSource = new CollectionViewSource();
            this.ReadersListSource = new CollectionViewSource();
            this.TimePeriodsListSource = new CollectionViewSource();
            this.FirstPerosnActivateTimePeriodsListSource = new CollectionViewSource();
            this.AccessModeTimePeriodsListSource = new CollectionViewSource();
            // One entry per AccessPointModeType value, labelled with that value's description
            // attribute.
            AccessModeList = new ObservableCollection<UniversalItem<AccessPointModeType>>();
            foreach (AccessPointModeType item in Enum.GetValues(typeof(AccessPointModeType)))
            {
                AccessModeList.Add(new UniversalItem<AccessPointModeType>(item, AttributeHelper.GetDescriptionAttribute(item)));
            }
            // A single placeholder tenant with ID -1 and an empty name.
            EmptyTenantSrc = new ObservableCollection<Tenant>()
            {
                new Tenant() { ID = -1, Name = "" }
            };
            InitializeComponent();
        }

        public CollectionViewSource ReadersListSource { get; }

        public CollectionViewSource TimePeriodsListSource { get; }

        public CollectionViewSource FirstPerosnActivateTimePeriodsListSource { get; }

        public CollectionViewSource TenantsListSource { get; }

        public CollectionViewSource AccessModeTimePeriodsListSource { get; }

        public ObservableCollection<UniversalItem<AccessPointModeType>> AccessModeList { get; }

        public ObservableCollection<Tenant> EmptyTenantSrc { get; private set; }

        public UIInterface UIType => UIInterface.ASSAABLOYDOORS_DUSTIN_USEONLY;

        public Visibility TenantVisibility
        {
            get
            {
                // Collapsed unless the license has an enabled ASSAABLOYDOORSTENANTS feature.
                if (this.globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.ASSAABLOYDOORSTENANTS) == false)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public bool ReaderFilter(object o)
        {
            // If the cache also returns null, every reader passes and the next call tries the
            // cache again.
            if (doors == null)
            {
                doors = this.globalData.Cache.Get<AssaAbloyDoor>();
                if (doors == null)
                {
                    return true;
                }
            }

            AssaAbloyReader singleReader = o as AssaAbloyReader;
            AssaAbloyDoor door = this.DataContext as AssaAbloyDoor;
            if (singleReader == null || door == null)
            {
                return true;
            }

            // Hides readers already used by another door. Example: reader 5 belongs to door 3;
            // while editing door 3 it stays, while editing door 4 it is hidden.
            return !doors.Any(x => x.ReaderID == singleReader.ID && x.ID != door.ID);
        }

        public bool TimePeriodFilter(object o)
        {
            AssaAbloyReader reader = this.ReadersList.SelectedItem as AssaAbloyReader;
            TimePeriod singleTimePeriod = o as TimePeriod;

            if (singleTimePeriod == null || reader == null)
            {
                // With no reader selected, every time period is hidden.
                return false;
            }

            // A period passes if it lists the reader's tenant or tenant 0. Example: reader
            // TenantID 7 passes for {0} or {7, 9}, but not for {2}.
            return singleTimePeriod.InTenantArray.Contains(reader.TenantID) || singleTimePeriod.InTenantArray.Contains(0);
        }

        private void ReadersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.TimePeriodsListSource.View as ListCollectionView)?.Refresh();
            (this.FirstPerosnActivateTimePeriodsListSource.View as ListCollectionView)?.Refresh();
            (this.AccessModeTimePeriodsListSource.View as ListCollectionView)?.Refresh();
            // Only refreshed when the composite collection has a second item, which is taken to be
            // a container holding a list view.
            if (this.TenantListCompositeCollection.Count > 1)
            {
                (((CollectionContainer)(this.TenantListCompositeCollection[1])).Collection as ListCollectionView)?.Refresh();
            }
        }

        public bool Validate()
        {
            bool result = true;

            // UpdateSource pushes the current value so its validation runs. Both bindings are
            // always checked, so errors on both can appear together.
            BindingExpression be = this.DoorName.GetBindingExpression(TextEditBase.TextProperty);
            be.UpdateSource();
            if (be.HasError)
            {
                result = false;
            }

            be = this.ReadersList.GetBindingExpression(ComboBox.SelectedValueProperty);
            be.UpdateSource();
            if (be.HasError)
            {
                result = false;
            }

            return result;
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is AssaAbloyDoor)
            {
                // Deferred to ContextIdle priority; it cancels the door's pending edits, then
                // re-runs the refresh with null event args.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ((AssaAbloyDoor)this.DataContext)?.CancelEdit();
                    ReadersList_SelectionChanged(sender, null);
                }), DispatcherPriority.ContextIdle);
            }
        }

        public bool TenantFilter(object Item)
        {
            AssaAbloyDoor door = this.DataContext as AssaAbloyDoor;
            Tenant tenant = Item as Tenant;
            AssaAbloyController controller = this.globalData.Cache.Get<AssaAbloyController>()?.FirstOrDefault(x => x.ID == door?.ControllerID);

            if (tenant == null || door == null || controller == null)
            {
                // If the door, controller or tenant is missing, only a tenant with ID 0 passes,
                // and a null item fails.
                return tenant?.ID == 0;
            }

            // Hides the controller's own tenant. Example: with controller TenantID 2, tenant 2 is
            // hidden and the others are shown.
            return tenant.ID != controller.TenantID;
        }
    }
}
