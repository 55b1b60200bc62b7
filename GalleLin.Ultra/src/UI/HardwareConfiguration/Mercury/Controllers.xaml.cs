/*
 * Edits the Mercury controller held in DataContext. The constructor fills the lookup lists the
 * XAML binds to, then loads the XAML. Button handlers open a context menu, a device-download
 * modal, or a firmware dialog whose chosen devices go to the firmware downloader. Validate pushes
 * each bound editor's value to its source and reports whether any binding failed. The site address
 * is only checked when the controller is not in controller-to-host mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.Validators;
using GalleLin.ClientCommon;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Interaction logic for Controllers.xaml
    /// </summary>
    public partial class Controllers : UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// Supplies the license that gates tenant visibility and the cache of controllers offered
        /// by both dialogs.
        /// </summary>
        private readonly GlobalData globalData;
        public CollectionViewSource TenantListSource { get; private set; }
        public ObservableCollection<UniversalItem<ControllerType>> ControllerTypeSource { get; private set; }
        public ObservableCollection<TimeZoneInfo> SystemTimeZones { get; private set; }
        public ObservableCollection<UniversalItem<bool>> DayLightSavingSource { get; private set; }
        /// <summary>
        /// The false item is labelled host-to-controller and the true item controller-to-host.
        /// </summary>
        public ObservableCollection<UniversalItem<bool>> ConnectionModeSource { get; private set; }
        public Visibility TenantVisibility
        {
            get
            {
                // Visible only when the license holds an enabled MultiTenancy entry; a disabled
                // entry or no entry collapses the tenant field.
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenancy))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        public UIInterface UIType => UIInterface.Controllers;

        public Controllers(GlobalData globalData)
        {
            this.globalData = globalData;
            TenantListSource = new CollectionViewSource();            
            ControllerTypeSource = new ObservableCollection<UniversalItem<ControllerType>>();
            // Adds one item per enum value, labelled with that value's description attribute.
            foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
            {
                ControllerTypeSource.Add(new UniversalItem<ControllerType>(controllerType, AttributeHelper.GetDescriptionAttribute(controllerType)));
            }
            SystemTimeZones = new ObservableCollection<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
            DayLightSavingSource = new ObservableCollection<UniversalItem<bool>>();
            DayLightSavingSource.Add(new UniversalItem<bool>(true, "Enabled"));
            DayLightSavingSource.Add(new UniversalItem<bool>(false, "Disabled"));
            ConnectionModeSource = new ObservableCollection<UniversalItem<bool>>();
            ConnectionModeSource.Add(new UniversalItem<bool>(false, "Host to controller"));
            ConnectionModeSource.Add(new UniversalItem<bool>(true, "Controller to host"));
            // These properties raise no change notification, so they are filled before the XAML
            // loads and binds to them.
            InitializeComponent();
        }
        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Positions the menu relative to this control rather than the clicked button.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is not a MercuryController.
            MercuryController currentController = (MercuryController)DataContext;
            DownloadDevices downloadDevices = ((App)Application.Current).serviceProvider.GetRequiredService<DownloadDevices>();            
            // Offers every cached Mercury controller and passes along the current controller's ID.
            downloadDevices.SetItemsSource(globalData.Cache.Get<MercuryController>(), currentController.ID);
            downloadDevices.SetHeaderText("Select controller to download");
            downloadDevices.Hardware = ObjectType.MercuryController;
            Window.GetWindow(this).ShowChildModal(downloadDevices);
        }
        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // The upload needs the enclosing tree form, so with none the click does nothing.
            ITreeForm treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null) return;

            IFirmwareDownloader firmwareDownloader = ((App)Application.Current).serviceProvider.GetRequiredService<IFirmwareDownloader>();
            FirmwareUpdate dlg = ((App)Application.Current).serviceProvider.GetRequiredService<FirmwareUpdate>();


            // Here the current ID is passed as a string, whereas UpdateButton_Click passes it
            // unconverted.
            dlg.SetItemsSource(globalData.Cache.Get<MercuryController>(), ((MercuryController)DataContext).ID.ToString());
            dlg.DlgFilter = "All files (*.*)|*.*";
            Window currentWindow = Window.GetWindow(this);
            dlg.Icon = currentWindow.Icon;
            dlg.Owner = currentWindow;
            // Only an explicit true result continues; false or null cancels.
            if (dlg.ShowDialog() is true)
            {
                // Cast<int> throws if a selected item is not a boxed int. Because the handler is
                // async void, such an exception goes to the dispatcher, not to a caller.
                await firmwareDownloader.UploadFirmwareMultiply(treeForm, dlg.SelectedDevices.Cast<int>(), HardwareType.Mercury, ObjectType.MercuryController, dlg.FirmwareFile);
            }
        }

        public bool Validate()
        {
            if (DataContext is MercuryController currentController)
            {
                // Controller-to-host mode switches the address check off. When DataContext is not
                // a controller, the validator keeps its previous state.
                SiteAddressValidator.IsEnabled = !currentController.ControllerToHost;
            }

            // Every check runs even after a failure, so all invalid fields show their errors
            // together.
            bool isValid = true;

            var bindingExpression = ControllerName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // UpdateSource runs the binding's validation rules on the current text, and HasError
            // then reflects their result.
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError)
            {
                isValid = false;
            }

            if (SiteAddressValidator.IsEnabled)
            {
                var expression = AddressNumber.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                expression.UpdateSource();
                if (expression.HasError)
                {
                    isValid = false;
                }
            }

            var bindingExpression2 = TenantList.GetBindingExpression(ComboBox.SelectedValueProperty);
            bindingExpression2.UpdateSource();
            if (bindingExpression2.HasError)
            {
                isValid = false;
            }

            var bindingExpression3 = ControllerAddress.GetBindingExpression(TextBox.TextProperty);
            bindingExpression3.UpdateSource();
            if (bindingExpression3.HasError)
            {
                isValid = false;
            }

            var bindingExpression4 = PortNumber.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
            bindingExpression4.UpdateSource();
            if (bindingExpression4.HasError)
            {
                isValid = false;
            }
            
            // Returns true only if none of the checked bindings reported an error.
            return isValid;
        }
    }
}
