/*
 * A modal dialog lists the cached tenants sorted by name and holds a chosen tenant in the TenantID
 * dependency property, which defaults to 0. OK sets DialogResult to true before closing. Cancel
 * closes without setting it, so ShowDialog returns false.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// Interaction logic for SCUConfigSelectTenant.xaml
    /// </summary>
    public partial class SCUConfigSelectTenant : ThemedWindow
    {
        public static readonly DependencyProperty TenantIDProperty = DependencyProperty.Register("TenantID", typeof(int), typeof(SCUConfigSelectTenant), new PropertyMetadata(0));

        public int TenantID
        {
            get { return (int)GetValue(TenantIDProperty); }
            set { SetValue(TenantIDProperty, value); }
        }

        public CollectionViewSource TenantsSource { get; set; }

        public SCUConfigSelectTenant(GlobalData globalData)
        {
            // The view is built and sorted before InitializeComponent, so it already exists when
            // the XAML loads.
            TenantsSource = new CollectionViewSource();
            TenantsSource.Source = globalData.Cache.Get<Tenant>();
            ((ListCollectionView)TenantsSource.View).CustomSort = new ByNameSorter();

            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
