/*
 * Edits one AssaAbloy controller held in the DataContext as an AssaAbloyController, and it is
 * hosted in a tree form that it reaches through FindParent. Validate pushes each edited field's
 * binding back to its source and reports whether any rule failed. The remaining handlers open a
 * command menu, send an import-readers command through the cache of the tree's root item, or open
 * a modal window for downloading controllers. GlobalData supplies the license check for the tenant
 * field and the controller list for downloads.
 */
using GalleLin.Ultra.Extentions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Validators;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// Interaction logic for Controllers.xaml
    /// </summary>
    public partial class Controllers : UserControl, IValidateForm, IUIType
    {
        #region Private Variabls
        /// <summary>
        /// Shared application state; the license and the AssaAbloyController cache are read from
        /// it.
        /// </summary>
        private readonly GlobalData globalData;
        #endregion

        #region Properties
        public CollectionViewSource TenantListSource { get; private set; }
        public ObservableCollection<TimeZoneInfo> SystemTimeZones { get; private set; }

        /// <summary>
        /// Read once by the XAML binding; the tenant field appears only when the license has the
        /// MultiTenant feature both present and enabled, otherwise it is collapsed rather than
        /// hidden so it takes no space.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenant))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public GalleLin.Common.UIInterface UIType
        {
            get
            {
                return Common.UIInterface.UI_HardwareConfigurationAssaAbloyControllers;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Both sources are created before InitializeComponent so that bindings built from the XAML
        /// find them already set; the time zone list is filled once, at construction.
        /// </summary>
        public Controllers(GlobalData globalData)
        {
            this.globalData = globalData;
            TenantListSource = new CollectionViewSource();
            SystemTimeZones = new ObservableCollection<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every binding is updated even after one fails, so each invalid field gets its error
        /// shown at the same time. The method returns false if any of the five had an error.
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;
            var expression = ControllerName.GetBindingExpression(TextEdit.TextProperty);
            expression.UpdateSource();
            if (expression.HasError)
            {
                isValid = false;
            }

            expression = TenantList.GetBindingExpression(Selector.SelectedValueProperty);
            expression.UpdateSource();
            if (expression.HasError)
            {
                isValid = false;
            }

            expression = ControllerAddress.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();
            if (expression.HasError)
            {
                isValid = false;
            }

            expression = PortNumber.GetBindingExpression(SpinEdit.EditValueProperty);
            expression.UpdateSource();
            if (expression.HasError)
            {
                isValid = false;
            }

            expression = PollPeriod.GetBindingExpression(SpinEdit.EditValueProperty);
            expression.UpdateSource();
            if (expression.HasError)
            {
                isValid = false;
            }

            return isValid;
        }
        #endregion

        #region Events

   

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Placing the menu against this control and setting IsOpen lets a plain click open
            // what is normally a right-click menu.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private async void ImportReaders_Click(object sender, RoutedEventArgs e)
        {
            // If the control is not inside a tree form or holds no controller, nothing is sent;
            // the command is also skipped when the root item's cache is not a ControllersCache.
            var iTree = this.FindParent<ITreeForm>();
            var btn = DataContext as AssaAbloyController;
            if (iTree == null || btn == null) return;

            var cache = iTree.RootTreeSelectedItem.Cache as ControllersCache;
            if (cache != null)
                await cache.SendImportReadersCommand(iTree, btn);
        }

        private void FullDownload_Click(object sender, RoutedEventArgs e)
        {
            var controller = (AssaAbloyController)DataContext;

            // The window comes from the service container. It is given every cached
            // AssaAbloyController with the current one's ID, so the edited controller can be the
            // preselected one, and it is shown modal over this control's window.
            var win = App.Current.serviceProvider.GetRequiredService<DownloadDevices>();
            win.SetItemsSource(globalData.Cache.Get<AssaAbloyController>(), controller.ID);
            win.SetHeaderText("Select controller to download");
            win.Hardware = ObjectType.Controller;
            WindowExtention.ShowChildModal(Window.GetWindow(this), win);

        }
        #endregion
    }
}
