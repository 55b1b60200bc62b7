/*
 * Lets a report pick one tenant, or all tenants, and reports the choice through TenantID. The
 * control hides itself unless the license enables the tenant option. LoadTenants fetches tenants
 * from the server when it can, then fills a name-sorted list from the cache plus an "<All>" entry
 * and sets the starting selection. Each selection change raises PropertyChanged for TenantID.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Interaction logic for TenantFilter.xaml
    /// </summary>
    public partial class TenantFilter : UserControl, IReportFilter, INotifyPropertyChanged, ITenantFilter
    {
        /// <summary>
        /// Stands for all tenants; its ID of -1 matches what TenantID returns when nothing is
        /// selected.
        /// </summary>
        private readonly Tenant AllTenants = new Tenant { ID = -1, Name = "<All>" };
        private readonly GlobalData globalData;
        private readonly ITenants tenants;
        private readonly bool tenantsEnabled;

        public CollectionViewSource TenantSource { get; private set; } = new CollectionViewSource();

        public TenantFilter(GlobalData globalData, ITenants tenants)
        {
            InitializeComponent();

            // True only if some enabled license feature is the tenant option.
            tenantsEnabled = globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TenantOption);
            if (!tenantsEnabled)
            {
                // Hidden, unlike Collapsed, keeps the control's layout space.
                Visibility = System.Windows.Visibility.Hidden;
            }
            this.globalData = globalData;
            this.tenants = tenants;
        }

        public int TenantID
        {
            get
            {
                // With no selection, or a selection that is not a Tenant, the result falls through
                // to -1, the same as "<All>".
                if (TenantsList.SelectedValue != null && TenantsList.SelectedItem is Tenant)
                    return ((Tenant)TenantsList.SelectedItem).ID;

                return -1;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public bool ValidateFilterValues() { return true; }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void TenantsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(TenantID));
        }

        public async Task LoadTenants(ILongTask longTask, int? defaultValue = null)
        {
            // Without an ITreeForm ancestor the server fetch is skipped, and the list uses
            // whatever tenants are already cached.
            var baseWindow = this.FindParent<ITreeForm>();

            if (tenantsEnabled && baseWindow != null)
            {
                await this.GetServerData(baseWindow, globalData, () => tenants.Get(baseWindow.ContentHolder, longTask));
            }
            // A new collection is built so that adding "<All>" does not touch the cached
            // collection; a null cache gives a list holding only "<All>".
            var list = new ObservableCollection<Tenant>(globalData.Cache.Get<Tenant>() ?? new ObservableCollection<Tenant>());
            list.Add(AllTenants);
            TenantSource.Source = list;
            ((System.Windows.Data.ListCollectionView)TenantSource.View).CustomSort = new ByNameSorter();
            if (tenantsEnabled)
            {
                TenantsList.SelectedValue = -1;
            }
            else
            {
                // With tenants disabled, the default selection value is 0 rather than -1.
                TenantsList.SelectedValue = 0;
            }

            if (defaultValue.HasValue)
            {
                // A caller's default overrides either starting selection.
                TenantsList.SelectedValue = defaultValue.Value;
            }
        }
    }




}
