/*
 * Backs an RCD editing form whose DataContext is a DCDRcd. The constructor shows the Execute
 * button only when the operator has a non-read-only right on the Firmware page; that button opens
 * a context menu for a full download or a firmware upgrade. The parent ITreeForm is found on
 * Loaded, so the firmware upgrade and the site-selection handler do nothing until then. Validate
 * pushes the bound editors' values to the source, checks that a site is chosen, and for an RCD
 * with ID int.MaxValue copies the chosen site's tenant onto it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ClientWebServiceModels = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public partial class RCDs : UserControl, IValidateForm, IUIType
    {
        public Common.UIInterface UIType => Common.UIInterface.RCD;
        public CollectionViewSource SitesListSource { get; private set; }
        private readonly GlobalData globalData;
        private ITreeForm? parentWindow;
        public RCDs(GlobalData globalData)
        {
            SitesListSource = new CollectionViewSource();
            InitializeComponent();

            var info = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == Common.UIInterface.Firmware);
            // A missing Firmware entry is treated like ReadOnly, so the button is also hidden when
            // rights are null or absent.
            if (info == null || info.Right == Common.Rights.ReadOnly)
                ExecuteBtn.Visibility = Visibility.Hidden;
            else
                ExecuteBtn.Visibility = Visibility.Visible;

            this.globalData = globalData;
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Anchoring the menu to this control makes it open over the form, not at a default
            // position.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void FullDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var rcd = (ClientWebServiceModels.DCD.DCDRcd)DataContext;
            var downloadWin = ((App)Application.Current).serviceProvider.GetService<DownloadDevices>();
            // Passes every cached RCD together with the current RCD's ID to the download window.
            downloadWin.SetItemsSource(globalData.Cache.Get<ClientWebServiceModels.DCD.DCDRcd>(), rcd.ID);
            downloadWin.SetHeaderText("Select RCD to download");
            downloadWin.Hardware = Common.ObjectType.RCD;
            Window.GetWindow(this).ShowChildModal(downloadWin);
        }

        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {

            // parentWindow is assigned only in ControlWindow_Loaded, so clicks before Loaded are
            // ignored.
            if (parentWindow == null) return;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = "*.s19";
            openFileDialog.Title = "Select firmware to download";
            openFileDialog.Filter = "RCD Firmware (rcd*.s19)|rcd*.s19|Firmware (*.s19)|*.s19|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == true)
            {
                var icd = (ClientWebServiceModels.DCD.DCDRcd)DataContext;
                await ((App)Application.Current).serviceProvider.GetService<IFirmwareDownloader>().UploadFirmware(parentWindow, icd.ID, Common.HardwareType.RCD, Common.ObjectType.RCD, openFileDialog.FileName);
            }
        }

        private void SiteList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rcd = DataContext as ClientWebServiceModels.DCD.DCDRcd;
            // Only an RCD whose ID equals int.MaxValue triggers the tree's InitNewObject callback.
            if (rcd != null && rcd.ID == int.MaxValue)
                parentWindow?.RootTreeSelectedItem?.InitNewObject?.Invoke(rcd);
        }

        #region RuleValidation
        public bool Validate()
        {
            // The flag starts true and is cleared by any failed check, so the method returns true
            // only when every check passes; all checks still run so each error shows.
            bool hasError = true;
            var tenantIdBinding = BindingOperations.GetBindingExpression(RCDNameBox, DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // UpdateSource runs binding validation on the current text, so HasError reflects what
            // is typed now.
            tenantIdBinding.UpdateSource();
            if (tenantIdBinding.HasError)
                hasError = false;

            var addressBinding = BindingOperations.GetBindingExpression(AddressBox, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            addressBinding.UpdateSource();
            if (addressBinding.HasError)
                hasError = false;
            var rcd = (ClientWebServiceModels.DCD.DCDRcd)this.DataContext;
            // A ControllerID below 1, such as the default 0, means no site is chosen.
            if (rcd.ControllerID < 1)
            {
                ThemedMessageBox.Show("RCD validation", "Site is required field.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                hasError = false;
            }
            // For an RCD with ID int.MaxValue, the tenant comes from the selected site.
            if (SiteList.SelectedItem is ClientWebServiceModels.DCD.DCDSite site && rcd.ID == int.MaxValue)
            {
                var tenID = site.TenantID;
                rcd.TenantID = tenID;
            }
            return hasError;
        }
        #endregion
        private void ControlWindow_Loaded(object sender, RoutedEventArgs e)
        {
            parentWindow = this.FindParent<ITreeForm>();
        }
    }
}
