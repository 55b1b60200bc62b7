/*
 * A report filter control that lets the user pick access levels, optionally narrowed by tenant.
 * LoadAccessLevels must run after the control sits inside an ITreeForm. It fetches tenants and
 * access levels together, binds both lists from the global cache, and preselects the given IDs.
 * AccessLevelIDs then exposes the chosen values as integers. Changing the tenant clears the
 * selection and refilters the access level view through AccessLevelFilter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;


namespace GalleLin.Ultra.UI.Reports.Filters
{
	/// <summary>
	/// Interaction logic for AccessLevelsFilter.xaml
	/// </summary>
	public partial class AccessLevelsFilter : INotifyPropertyChanged, IAccessLevelsFilter
	{
		/// <summary>
		/// The default list in the metadata is one instance shared by every control, so the
		/// constructor assigns each control its own list.
		/// </summary>
		public static readonly DependencyProperty SelectedAccessLevelsValuesProperty =
			DependencyProperty.Register("SelectedAccessLevelsValues", 
			typeof(List<object>), 
			typeof(AccessLevelsFilter), 
			new PropertyMetadata(new List<object>(), SelectedAccessLevelChanged));

		public List<object> SelectedAccessLevelsValues
		{
			get => (List<object>)GetValue(SelectedAccessLevelsValuesProperty);
			set => SetValue(SelectedAccessLevelsValuesProperty, value);
		}

		/// <summary>
		/// This runs only when the whole list is replaced through SetValue. Clear and AddRange on
		/// the existing list do not reach it, so they raise no notification for AccessLevelIDs.
		/// </summary>
		private static void SelectedAccessLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((AccessLevelsFilter)d).RaisePropertyChanged(nameof(AccessLevelIDs));
		}

		private List<int> accessLevelIDs;
		private readonly GlobalData globalData;
		private readonly ITenants tenants;
		private readonly IAccessLevels accessLevels;
		private bool IsTenantEnabled;

		/// <summary>
		/// Values that are not boxed ints are skipped. A list holding 4, "x" and 9 gives [4, 9].
		/// </summary>
		public int[] AccessLevelIDs => SelectedAccessLevelsValues.OfType<int>().ToArray();

		public CollectionViewSource TenantsSource { get; private set; }

		public CollectionViewSource AccessLevelsSource { get; private set; }

		public AccessLevelsFilter(GlobalData globalData, ITenants tenants, IAccessLevels accessLevels)
		{
			this.globalData = globalData;
			this.accessLevels = accessLevels;
			this.tenants = tenants;

			accessLevelIDs = new List<int>();
			TenantsSource = new CollectionViewSource();
			AccessLevelsSource = new CollectionViewSource();

			IsTenantEnabled = globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant);
			// This is set before InitializeComponent, so bindings created from the XAML see this
			// control's own list rather than the shared default.
			SelectedAccessLevelsValues = new List<object>();
			InitializeComponent();

			if(!IsTenantEnabled)
            {
				// The chained assignment collapses both the header and the tenant list. The access
				// level view still filters by the tenant value held in TenantsList.
				TenantsHeader.Visibility = TenantsList.Visibility = Visibility.Collapsed;
            }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void TenantsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Earlier picks may belong to another tenant, so they are dropped. Refresh reapplies
			// AccessLevelFilter to the new tenant.
			SelectedAccessLevelsValues.Clear();
			AccessLevelsSource.View?.Refresh();
		}

		public bool ValidateFilterValues()
		{
			return true;
		}

		public async Task LoadAccessLevels(int[] selectedIDs)
		{
			var baseWindow = this.FindParent<ITreeForm>();
			if (baseWindow == null)
				return;
			await Task.WhenAll(
				this.GetServerData(baseWindow, globalData, () => tenants.Get(baseWindow.ContentHolder, baseWindow)),
				this.GetServerData(baseWindow, globalData, () => accessLevels.GetList(baseWindow.ContentHolder, baseWindow)));

			TenantsSource.Source = globalData.Cache.Get<Tenant>();
			((ListCollectionView)TenantsSource.View).CustomSort = new ByNameSorter();

			var accessLevelsList = globalData.Cache.Get<AccessLevel>();
			// The tenant of the first access level whose ID is in selectedIDs is selected. For
			// example, if IDs {5, 7} are given and level 5 has TenantID 3, tenant 3 is selected.
			// With null or unmatched IDs the value is 0.
			TenantsList.SelectedValue = accessLevelsList.Where(x => selectedIDs != null && selectedIDs.Contains(x.ID)).FirstOrDefault()?.TenantID ?? 0;
			AccessLevelsSource.Source = accessLevelsList;
			var accessLevelsSourceView = (ListCollectionView)AccessLevelsSource.View;
			accessLevelsSourceView.CustomSort = new ByNameSorter();
			accessLevelsSourceView.Filter = AccessLevelFilter;

			// The IDs are added after the tenant is selected, so TenantsList_SelectionChanged
			// cannot clear them if it fires on that selection.
			if (selectedIDs != null)
				SelectedAccessLevelsValues.AddRange(selectedIDs.Cast<object>());
		}

		private bool AccessLevelFilter(object obj)
		{
			var accessLevel = obj as AccessLevel;
			if (accessLevel == null)
				return false;

			// An unset or unconvertible selection gives 0, so only access levels with TenantID 0
			// are shown.
			int tenantID = Converter.ToInt32(this.TenantsList.SelectedValue, 0);

			return accessLevel.TenantID == tenantID;
		}
	}
}
