using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Picks the tenant an object (a DCD site) moves to; TenantID holds the current one on opening.
    /// </summary>
    public partial class ChangeTenant : ThemedWindow
    {
        public static readonly DependencyProperty TenantIDProperty = DependencyProperty.Register(nameof(TenantID), typeof(int), typeof(ChangeTenant), new PropertyMetadata(0));

        public int TenantID
        {
            get { return (int)GetValue(TenantIDProperty); }
            set { SetValue(TenantIDProperty, value); }
        }

        public CollectionViewSource TenantsSource { get; private set; }

        public ChangeTenant(GlobalData globalData)
        {
            TenantsSource = new CollectionViewSource { Source = globalData.Cache.Get<Tenant>() };
            ((ListCollectionView)TenantsSource.View)?.CustomSort = new ByNameSorter();
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
