/*
 * Shows CCTV settings as tabs. The constructor adds one tab for each enabled camera license option
 * (Digital Watchdog, MGI). Each tab holds a page from the application's service provider, and that
 * page's DataContext is bound to its own part of the settings model. On load the control adjusts
 * the enclosing tree form's buttons and list controls. Validation and the synchronize button both
 * walk the user controls inside the tabs. Validation combines every IValidateForm result with the
 * tenant selector's binding check. Synchronize sends a SynchronizeData command for each licensed
 * ICCTVSettings page, then reports all outcomes in one message box.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using CctvSettingsModel = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for CctvSettings.xaml
    /// </summary>
    public partial class CctvSettings : UserControl, IGetDataContext, IUIType, IValidateForm
    {
        private readonly GlobalData globalData;
        private readonly ITenants tenants;
        public CollectionViewSource TenantListSource { get; private set; }
        public UIInterface UIType => UIInterface.CctvSettings;

        /// <summary>
        /// Shown only when the license has the multi-tenancy feature enabled; otherwise collapsed,
        /// so the tenant selector takes no space.
        /// </summary>
        public Visibility TenantVisibility =>
            globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenancyFeature)
                ? Visibility.Visible
                : Visibility.Collapsed;

        public CctvSettingsModel CctvSettingsData { get; set; }

        public CctvSettings(GlobalData globalData, ITenants tenants)
        {
            this.globalData = globalData;
            this.tenants = tenants;
            // Created before InitializeComponent so that bindings in the markup that read this
            // property find the instance when they first evaluate.
            TenantListSource = new CollectionViewSource();
            InitializeComponent();
            if (globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.DWCamera && x.IsEnabled))
            {
                var dwSettingsPage = ((App)Application.Current).serviceProvider.GetService<DigitalWatchdogSettings>();
                // A binding on DataContext with no source resolves against the parent's
                // DataContext, so the page edits only the DigitalWatchdog object of the settings
                // model; the MGI page below does the same with Mgi.
                dwSettingsPage.SetBinding(DataContextProperty, new Binding(nameof(CctvSettingsModel.DigitalWatchdog)));
                var dw = CreateItem("Digital Watchdog", dwSettingsPage);
                CCTVSettingsHolder.Items.Add(dw);
            }
            if (globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.MGICamera && x.IsEnabled))
            {
                var mgiSettingsPage = ((App)Application.Current).serviceProvider.GetService<MgiSettings>();
                mgiSettingsPage.SetBinding(DataContextProperty, new Binding(nameof(CctvSettingsModel.Mgi)));
                var mgi = CreateItem("MGI", mgiSettingsPage);
                CCTVSettingsHolder.Items.Add(mgi);
            }
        }

        /// <summary>
        /// Wraps the page in an AdornerDecorator so the validation error adorners of its editors
        /// get an adorner layer inside the tab, and flags the tab with the attached validation
        /// property from TabItemValidation.
        /// </summary>
        private TabItem CreateItem(string Header, UserControl control)
        {
            var result = new TabItem
            {
                Header = Header,
                Height = 23,
            };
            result.SetValue(TabItemValidation.ActivateValidatioinProperty, true);
            var adorner = new AdornerDecorator();
            result.Content = adorner;
            adorner.Child = control;
            return result;
        }

        /// <summary>
        /// Does nothing in the designer or when there is no ITreeForm ancestor; otherwise it lets
        /// the form set its buttons for this control, then hides the delete and new buttons and
        /// both list controls.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            var form = this.FindParent<ITreeForm>();

            if (form == null)
                return;

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
        }

        /// <summary>
        /// Every qualifying send is started before any is awaited, so the commands go out
        /// concurrently. Each send catches its own exception, so WhenAll finishes without throwing
        /// and failures land in errors. For example, if one send succeeds and another throws, the
        /// box lists the success line and the failure as type name, colon, message.
        /// </summary>
        private async void CameraSynchronize_Click(object sender, RoutedEventArgs e)
        {
            var commandSender = ((App)Application.Current).serviceProvider.GetService<IExTaskCommands>();

            var errors = new ConcurrentBag<string>();
            var messages = new ConcurrentBag<string>();
            var tasks = new List<System.Threading.Tasks.Task>();
            Func<ExTaskType, System.Threading.Tasks.Task> func = async type =>
            {
                var command = new ExTaskCommand
                {
                    CommandID = ExTaskCommandType.SynchronizeData,
                    JsonParams = string.Empty,
                    ExTaskType = type
                };
                try
                {
                    await commandSender.SendCommand(command);
                    messages.Add(type.GetDescriptionAttribute() + "- Command successfully sent");
                }
                catch (Exception ex)
                {
                    errors.Add($"{type}: {ex.Message}");
                }
            };

            foreach (TabItem item in CCTVSettingsHolder.Items)
            {
                // Searches each tab's descendants, and a page counts only if it implements
                // ICCTVSettings. Its TaskType must be enabled as an ex-task, and its Feature must
                // be an enabled license option.
                foreach (var control in item.FindChildren<UserControl>(t => t is ICCTVSettings))
                {
                    var form = (ICCTVSettings)control;
                    if (globalData.License.IsExTaskEnabled(form.TaskType) &&
                        globalData.License.OptionalFeatures.Any(x => x.Feature == form.Feature && x.IsEnabled))
                        tasks.Add(func(form.TaskType));
                }
            }

            await System.Threading.Tasks.Task.WhenAll(tasks);

            if (errors.Count > 0)
            {
                var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                // Union also drops duplicate lines, and bag order is not guaranteed, so the lines
                // may appear in any order.
                var text = string.Join(Environment.NewLine, messages.Union(errors));

                ThemedMessageBox.Show("CCTV Settings", text, MessageBoxButton.OK, MessageBoxResult.OK, parameters);
            }
            else
            {
                var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                ThemedMessageBox.Show("CCTV Settings", "Command successfully sent.", MessageBoxButton.OK,
                    MessageBoxResult.OK, parameters);
            }
        }

        /// <summary>
        /// Falls back to a new empty model, so callers never receive null.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            return this.CctvSettingsData ?? new CctvSettingsModel();
        }

        /// <summary>
        /// Pushes the tenant selection to its source first, then asks every page to validate.
        /// &amp;= evaluates each Validate call even after a failure, so all tabs show their errors
        /// at once.
        /// </summary>
        public bool Validate()
        {
            bool validation = true;
            BindingExpression exp = TenantList.GetBindingExpression(Selector.SelectedValueProperty);
            exp.UpdateSource();
            validation &= !exp.HasError;
            foreach (TabItem item in CCTVSettingsHolder.Items)
            {
                foreach (IValidateForm val in item.FindChildren<UserControl>(t => t is IValidateForm))
                {
                    validation &= val.Validate();
                }
            }

            return validation;
        }
    }
}
