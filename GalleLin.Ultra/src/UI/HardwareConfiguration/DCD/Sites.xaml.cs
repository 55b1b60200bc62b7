/*
 * WPF code-behind for a control that edits one DCD site, the object bound as its DataContext. The
 * constructor fills the lookup collections that the XAML binds to. Validate pushes each bound
 * editor into its source so that its validation rules run. The button handlers get their dialogs
 * and services from the application's service provider, and most of them first find the enclosing
 * ITreeForm, returning quietly when there is none. The shared globalData supplies license flags,
 * the multi-customer switch and the cached lists of sites, doors and board configurations that
 * these handlers read.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Common.DCD.AutoConfig;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD;
using GalleLin.Ultra.Validators;
using GalleLin.Ultra.Business.Interfaces;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// Interaction logic for Sites.xaml
    /// </summary>
    public partial class Sites : UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// Source of the license feature list, the MultiCustomerMode switch and the shared Cache
        /// that the handlers below read site, door and board-configuration lists from.
        /// </summary>
        private readonly GlobalData globalData;
        public ObservableCollection<UniversalItem<SiteAntiPassbackMode>> AntiPassBackSource { get; private set; }

        public ObservableCollection<UniversalItem<bool>> ConnectionModeSource { get; private set; }

        public ObservableCollection<UniversalItem<bool>> DayLightSavingSource { get; private set; }

        public CollectionViewSource TenantListSource { get; private set; }

        public ObservableCollection<TimeZoneInfo> SystemTimeZones { get; private set; }

        /// <summary>
        /// Worked out again on each read: Visible only when the license holds an enabled Tenant
        /// optional feature, otherwise Collapsed.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The lookup collections are built before InitializeComponent, so the XAML bindings find
        /// them already filled when they are created.
        /// </summary>
        public Sites(GlobalData globalData)
        {
            this.globalData = globalData;
            AntiPassBackSource = new ObservableCollection<UniversalItem<SiteAntiPassbackMode>>();
            // Every SiteAntiPassbackMode value except Undefined is offered, each labelled with its
            // description attribute text.
            foreach (SiteAntiPassbackMode value in Enum.GetValues(typeof(SiteAntiPassbackMode)))
                if (value != SiteAntiPassbackMode.Undefined)
                    AntiPassBackSource.Add(new UniversalItem<SiteAntiPassbackMode>(value, value.GetDescriptionAttribute()));

            // The bool is the value a selection stores. Validate reads it back as
            // DCDSite.ControllerToHost, where true means the controller connects to the host.
            ConnectionModeSource = [];
            ConnectionModeSource.Add(new UniversalItem<bool>(false, "Host to controller"));
            ConnectionModeSource.Add(new UniversalItem<bool>(true, "Controller to host"));

            DayLightSavingSource = [];
            DayLightSavingSource.Add(new UniversalItem<bool>(true, "Enabled"));
            DayLightSavingSource.Add(new UniversalItem<bool>(false, "Disabled"));

            this.TenantListSource = new CollectionViewSource();
            // Copies the operating system's time zone list once, when the control is constructed.
            this.SystemTimeZones = [.. TimeZoneInfo.GetSystemTimeZones()];
            InitializeComponent();

            // This must come after InitializeComponent, because configureSite only exists once the
            // XAML is loaded.
            if (globalData.MultiCustomerMode)
                this.configureSite.Visibility = Visibility.Collapsed;
        }

        public UIInterface UIType => UIInterface.DCDSites;

        /// <summary>
        /// Each binding is pushed to its source so its validation rules run. Failures are collected
        /// without stopping early, so every invalid field shows its error at once. The method
        /// returns true only if no checked binding reports an error.
        /// </summary>
        public bool Validate()
        {
            // The IP address is not needed when the controller dials in to the host, so its
            // validator is turned off then. If DataContext is not a DCDSite, the validator keeps
            // its previous state.
            if (DataContext is DCDSite dcdSite)
                this.SiteAddressValidator.IsEnabled = !dcdSite.ControllerToHost;                

            bool result = true;
            var siteNameBoxBindingExpression = SiteNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            siteNameBoxBindingExpression.UpdateSource();
            if (siteNameBoxBindingExpression.HasError)
                result = false;
            var siteAddressBoxBindingExpression = AddressNumber.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
            siteAddressBoxBindingExpression.UpdateSource();
            if (siteAddressBoxBindingExpression.HasError)
                result = false;
            var TenantListBindingExpression = TenantList.GetBindingExpression(ComboBox.SelectedValueProperty);
            TenantListBindingExpression.UpdateSource();
            if (TenantListBindingExpression.HasError)
                result = false;
            // The IP address binding is checked only while its validator is enabled, as set above.
            // The port is always checked.
            if (SiteAddressValidator.IsEnabled)
            {
                var siteIPAddressBindingExpression = SiteIPAddress.GetBindingExpression(TextBox.TextProperty);
                siteIPAddressBindingExpression.UpdateSource();
                if (siteIPAddressBindingExpression.HasError)
                    result = false;
            }
            var siteIPPortBindingExpression = PortNumber.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
            siteIPPortBindingExpression.UpdateSource();
            if (siteIPPortBindingExpression.HasError)
                result = false;

            // The key is checked only when its block is enabled.
            if (EncryptionKeyBlock.IsEnabled)
            {
                var encryptionKeyBindingExpression = EncryptionKeyBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
                encryptionKeyBindingExpression.UpdateSource();
                if (encryptionKeyBindingExpression.HasError)
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Hides the ChangeTenant button when the Tenant feature is not licensed, or when the
        /// parent form's save button is collapsed. With no parent form, only the license check
        /// applies.
        /// </summary>
        private void DCDSiteControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant))
            {
                this.ChangeTenant.Visibility = Visibility.Collapsed;
            }
            var form = ContentExtention.FindParent<ITreeForm>(this);
            if (form == null)
                return;
            if (form.SaveButtonControl.Visibility == Visibility.Collapsed)
            {
                this.ChangeTenant.Visibility = Visibility.Collapsed;
                return;
            }
        }
        /// <summary>
        /// Loads the door list into the cache and prepares the Configure dialog. It then finds the
        /// board's read configuration and shows the dialog with that configuration as its
        /// DataContext. If DataContext is not a DCDSite, the prepared dialog is never shown.
        /// </summary>
        private async void ConfigureBoard_Click(object sender, RoutedEventArgs e)
        {
            var form = ContentExtention.FindParent<ITreeForm>(this);
            if (form == null)
                return;
            var doorsCache = ((App)Application.Current).serviceProvider.GetRequiredService<IDoors>();
            await DataReceiverHelper.GetServerData<DCDDoor>(this, form, globalData, async () => await doorsCache.GetList(form.ContentHolder, form));

            ObservableCollection<DCDDoor> DoorCache = globalData.Cache.Get<DCDDoor>();

            Window owner = Window.GetWindow(this);
            Configure dialog = ((App)Application.Current).serviceProvider.GetRequiredService<Configure>();
            dialog.AssignTreeForm(form);
            dialog.Icon = owner.Icon;
            dialog.Owner = owner;

            dialog.scuConfigure.StandaloneWindow = true;
            dialog.scuConfigure.LongTaskControl = form.LongTask;
            if (DataContext is not DCDSite site)
                return;
            
            dialog.scuConfigure.Site = site;
            DCDSiteReadConfig config = null;
            if (site.ControllerToHost)
            {
                // For controller-to-host sites, the board configurations are read into the cache.
                // The first entry whose Port equals the site's IPPort and whose BoardAddress
                // equals the site's Address is used.
                await ((App)Application.Current).serviceProvider.GetRequiredService<ISiteConfiguration>().ReadItems(form, true);
                var tmp = globalData.Cache.Get<DCDSiteReadConfig>();
                config = tmp?.FirstOrDefault(x => x.Port == site.IPPort && x.BoardAddress == site.Address);
                // The form may have been unloaded during the await. In that case the handler stops
                // without any message.
                if (form.BottomButtonsStackPanel.IsLoaded == false)
                    return;
                // Only this path reports a missing board. On the IP-address path a null result
                // simply returns at the check below.
                if (config == null)
                {
                    ThemedMessageBox.Show("Board configuration", "Site board not found", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand)
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                }
            }
            else
            {
                var tmp = await dialog.scuConfigure.GetSiteByIPAddress(site.IPAddress);
                config = tmp;
            }
            if (config == null)
                return;

            // The Add New Doors option appears when a door address on the board has no cached door
            // for this site. For example, a SiteAndDoors board with DoorA 1 and DoorB 2, where
            // only door 1 exists for the site, shows it. SiteAndDoor checks DoorA only.
            if ((config.BoardMode == BoardModeEnum.SiteAndDoor) &&
                (!DoorCache.Any(x => x.ControllerID == site.ID && x.Address == (int?)config.DoorA_Address)))
            {
                dialog.scuConfigure.AddNewDoors.Visibility = Visibility.Visible;
            }
            else
            if (config.BoardMode == BoardModeEnum.SiteAndDoors)
            {
                if (!DoorCache.Any(x => x.ControllerID == site.ID && x.Address == (int?)config.DoorA_Address) ||
                    !DoorCache.Any(x => x.ControllerID == site.ID && x.Address == (int?)config.DoorB_Address))
                {
                    dialog.scuConfigure.AddNewDoors.Visibility = Visibility.Visible;
                }
            }

            // The form is checked again before the dialog opens, since further awaits ran after
            // the first check.
            if (form.ContentHolder.IsLoaded == false)
                return;
            dialog.DataContext = config;
            // Any exception thrown while the dialog is being shown is caught and discarded.
            try
            {
                dialog.AssignOwnLongTask();
                dialog.ShowDialog();
            }
            catch { }
        }

        /// <summary>
        /// After a Yes answer, 16 bytes from the cryptographic random generator become 32 uppercase
        /// hex characters, two per byte (for example 0x0A becomes "0A"). The result is written to
        /// the site's EncryptionKey.
        /// </summary>
        private void GenerateKey_Click(object sender, RoutedEventArgs e)
        {
            if (ThemedMessageBox.Show("Site key", "The new site key will not work with your site, if the encryption is enabled. Do you want to continue?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question)
            { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }) == MessageBoxResult.Yes)
            {
                byte[] buffer = new byte[16];
                RandomNumberGenerator.Fill(buffer);
                string result = string.Concat(buffer.Select(x => x.ToString("X2")).ToArray());
                // The key is generated before this check, so nothing is stored when DataContext is
                // not a DCDSite.
                if (DataContext is not DCDSite site)
                    return;
                site.EncryptionKey = result;
            }
        }

        /// <summary>
        /// Opens the context menu holding the download, reset and firmware commands, anchored to
        /// this control.
        /// </summary>
        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ExecuteBtnContextMenu.PlacementTarget = this;
            this.ExecuteBtnContextMenu.IsOpen = true;
        }

        /// <summary>
        /// DataContext must be a DCDSite here, because the direct cast throws otherwise. The dialog
        /// receives every cached site together with this site's ID.
        /// </summary>
        private void FullDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var site = (DCDSite)DataContext;

            var child = ((App)Application.Current).serviceProvider.GetRequiredService<DownloadDevices>();
            child.SetItemsSource(globalData.Cache.Get<DCDSite>(), site.ID);
            child.SetHeaderText("Select site to download");
            child.Hardware = ObjectType.Site;
            Window owner = Window.GetWindow(this);
            owner.ShowChildModal(child);
        }
        /// <summary>
        /// Uses the same DownloadDevices dialog as the full download, but with a different title
        /// and with ResetCommand set, so its action becomes a reset.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            var site = (DCDSite)DataContext;

            var child = ((App)Application.Current).serviceProvider.GetRequiredService<DownloadDevices>();
            child.SetItemsSource(globalData.Cache.Get<DCDSite>(), site.ID);
            child.Title = "Site Reset";
            child.SetHeaderText("Select site to Reset");
            child.Hardware = ObjectType.Site;
            child.ResetCommand = true;

            Window owner = Window.GetWindow(this);
            owner.ShowChildModal(child);
        }

        /// <summary>
        /// Lets the user pick a firmware file (.s19 for sites, .hex for Scu Link, or any file) and
        /// the target sites. Unlike the download dialog, this one receives the current site's ID as
        /// a string.
        /// </summary>
        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {
            var form = ContentExtention.FindParent<ITreeForm>(this);
            if (form == null)
                return;
            var firmwareDownloader = ((App)Application.Current).serviceProvider.GetRequiredService<IFirmwareDownloader>();
            var fileFilterDialog = ((App)Application.Current).serviceProvider.GetRequiredService<FirmwareUpdate>();
            fileFilterDialog.SetItemsSource(globalData.Cache.Get<DCDSite>(), ((DCDSite)this.DataContext).ID.ToString());
            fileFilterDialog.DlgFilter = "Site firmware (*.s19)|*.s19|Scu Link firmware (*.hex)|*.hex|All files (*.*)|*.*";
            Window owner = Window.GetWindow(this);
            fileFilterDialog.Icon = owner.Icon;
            fileFilterDialog.Owner = owner;
            // Only a true dialog result starts the upload. The selected devices are cast to int
            // IDs and sent as Site hardware.
            if (fileFilterDialog.ShowDialog() == true)
            {
                await firmwareDownloader.UploadFirmwareMultiply(form, fileFilterDialog.SelectedDevices.Cast<int>(), HardwareType.Site, ObjectType.Site, fileFilterDialog.FirmwareFile);
            }
        }
        /// <summary>
        /// The tenant changes only when the dialog returns true with a different TenantID and the
        /// form's root tree item uses a SitesCache. Otherwise nothing happens. The dialog is
        /// resolved before the parent form is found.
        /// </summary>
        private async void ChangeTenant_Click(object sender, RoutedEventArgs e)
        {
            DCDSite site = (DCDSite)this.DataContext;
            int oldTenant = site.TenantID;
            ChangeTenant dialog = ((App)Application.Current).serviceProvider.GetRequiredService<ChangeTenant>();
            ITreeForm form = ContentExtention.FindParent<ITreeForm>(this);
            if (form == null)
                return;
            dialog.TenantID = oldTenant;
            dialog.Owner = Window.GetWindow(this);
            if ((dialog.Owner.ShowChildModal(dialog) == true) && (oldTenant != dialog.TenantID))
            {
                int newTenantID = dialog.TenantID;
                if (form.RootTreeSelectedItem.Cache is SitesCache cache)
                    await cache.ChangeTenant(form, site, newTenantID);
            }
        }
    }
}
