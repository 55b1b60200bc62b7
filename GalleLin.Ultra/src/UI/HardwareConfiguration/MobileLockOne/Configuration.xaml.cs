/*
 * A WPF user control for editing a MobileLockOne configuration. When loaded inside an ITreeForm,
 * it rearranges the form's buttons, relabelling Delete as "Synchronize", and starts a
 * password-status query against a web service. A button can also send a password-reset request.
 * Both calls report through the PasswordStatus dependency property. While a call is pending, a 500
 * ms timer animates dots in that text, and the timer's Enabled flag tells queued ticks whether a
 * call is still pending. Validate pushes four bound text boxes to their source and reports whether
 * any binding has an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// Interaction logic for Configuration.xaml
    /// </summary>
    public partial class Configuration : UserControl, IValidateForm, IGetDataContext, IUIType
    {
        #region Dependency Properies

        /// <summary>
        /// Registered without metadata, so the default is null until the constructor sets an empty
        /// string.
        /// </summary>
        public static readonly DependencyProperty PasswordStatusProperty = DependencyProperty.Register(nameof(PasswordStatus), typeof(string), typeof(Configuration), null);

        /// <summary>
        /// Holds one to three progress dots, an error message, the pending-change message, or an
        /// empty string.
        /// </summary>
        public string PasswordStatus
        {
            get => (string)GetValue(PasswordStatusProperty);
            set => SetValue(PasswordStatusProperty, value);
        }
        #endregion

        #region Private Fields

        private ITreeForm? _Form = null;
        private Window? _ParentForm;
        private IHttpClient _HttpClient;
        private readonly GlobalData _GlobalData;
        /// <summary>
        /// Enabled doubles as the "call in progress" flag, which the elapsed handler checks before
        /// drawing dots.
        /// </summary>
        private System.Timers.Timer _PasswordStatusTimer;
        #endregion

        #region Public Properties
        /// <summary>
        /// True only when FENRIVEXTicket is non-empty and at least 36 characters long;
        /// _CheckPasswordStatus uses the same test to decide whether to query.
        /// </summary>
        public bool IsTicketCorrect => !string.IsNullOrEmpty(_GlobalData.FENRIVEXTicket) && _GlobalData.FENRIVEXTicket.Length >= 36;

        public Visibility TenantVisibility
        {
            get
            {
                // Visible only when the license lists the MultiTenant feature with IsEnabled set;
                // a disabled entry counts as absent.
                if (_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenant))
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public CollectionViewSource TenantListSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource CardFormatListSource { get; private set; } = new CollectionViewSource();
        public UIInterface UIType
        {
            get => UIInterface.MobileLockOneConfiguration;
        }
        /// <summary>
        /// One placeholder entry with ID 0 and an empty name.
        /// </summary>
        public ObservableCollection<CardFormat> EmptyCardFormatSrc { get; private set; } = [new() { ID = 0, Name = string.Empty }];

        public MobileLockOneConfiguration? MobileLockOneConfiguration { get; set; }
        #endregion

        /// <summary>
        /// Guards every write to PasswordStatus made by the timer handler, the failure path and
        /// _ShowPasswordResult.
        /// </summary>
        private object _PasswordStatusLock = new();

        #region Public Methods
        /// <summary>
        /// Basic Constructor
        /// </summary>
        public Configuration(GlobalData globalData)
        {
            _GlobalData = globalData;
            // The null-forgiving operator assumes an IHttpClient is registered in the
            // application's service provider.
            _HttpClient = ((App)Application.Current).serviceProvider.GetService<IHttpClient>()!;
            InitializeComponent();

            // initial state of the control
            PasswordStatus = string.Empty;
            // Created stopped; it only starts ticking when a request sets Enabled, and its Elapsed
            // event is raised off the UI thread.
            _PasswordStatusTimer = new(500);
            _PasswordStatusTimer.Elapsed += _PasswordStatusTimer_Elapsed;
        }

        /// <summary>
        /// Gets the control's data context, will return a new configuration if there is none
        /// </summary>
        /// <returns></returns>
        public BaseHardwareClass GetDataContext()
        {
            // When no configuration is set, a fresh instance is returned on every call, so edits
            // to it are not kept by the control.
            return MobileLockOneConfiguration ?? new MobileLockOneConfiguration();
        }

        /// <summary>
        /// Validates the user's input
        /// </summary>
        /// <returns>bool - true is valid, false is invalid</returns>
        public bool Validate()
        {
            // assume all is valid
            bool isValid = true;

            // Force a binding update
            var bindingExpression = ClientIDTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // UpdateSource runs the binding's validation now, even if the field never lost focus,
            // so HasError reflects the current text.
            bindingExpression.UpdateSource();

            // check for validation errors
            if (bindingExpression.HasError)
                isValid = false;



            // Force a binding update
            var bindingExpression1 = ClientSecretTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            bindingExpression1.UpdateSource();

            // check for validation errors
            if (bindingExpression1.HasError)
                isValid = false;



            // Force a binding update
            var bindingExpression2 = UsernameTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            bindingExpression2.UpdateSource();

            // check for validation errors
            if (bindingExpression2.HasError)
                isValid = false;



            // Force a binding update
            var bindingExpression3 = PasswordTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            bindingExpression3.UpdateSource();

            // check for validation errors
            if (bindingExpression3.HasError)
                isValid = false;

            // All four fields are updated without short-circuiting, so every invalid field shows
            // its error state, not just the first.
            return isValid;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This event gets called when the control needs to update data based off a new data context
        /// We have to make sure to update the item and dependent lookups
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The Count guard keeps index 1 in range; that entry is cast to a CollectionContainer
            // whose view is refreshed to reapply its filter and sort for the new context.
            if (CardFormatListCompositeCollection.Count > 1)
            {
                ListCollectionView lv = (ListCollectionView)(CardFormatListCompositeCollection[1] as CollectionContainer)!.Collection;
                lv.Refresh();
            }
        }

        private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            // find the form which contains this control and configure it to our liking
            _Form = this.FindParent<ITreeForm>();
            // Outside an ITreeForm nothing is configured, _ParentForm stays null and no status
            // check starts.
            if (_Form == null)
                return;

            // setup controls according to security
            _Form.ShowHideButtons(this);

            // hide some buttons that we don't want
            _Form.NewButtonControl.Visibility = Visibility.Collapsed;
            _Form.CancelButtonControl.Visibility = Visibility.Collapsed;

            // change some buttons
            _Form.DeleteButtonControl.Content = "Synchronize";
            // The repurposed Delete button is enabled explicitly, independent of the state
            // ShowHideButtons left it in.
            _Form.DeleteButtonEnabler(true);

            // hide unneeded search lists
            _Form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);

            // find our parent form (window) so we can use it for our dialogs
            _ParentForm = Window.GetWindow(_Form.ContentHolder);
            // Started without awaiting so Loaded returns at once; _CheckPasswordStatus catches its
            // own exceptions and writes them to PasswordStatus.
            _CheckPasswordStatus().ConfigureAwait(false);
        }

        private void ConfigurationControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only the reference is dropped; the button changes made in Loaded are left as they
            // are.
            _Form = null;
        }

        private void _PasswordStatusTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // The dependency property must be set on the UI thread, so the tick is marshalled
            // through the dispatcher.
            Dispatcher.BeginInvoke(() =>
            {
                // Rechecked on the UI thread because a tick queued just before a result arrived
                // would otherwise overwrite the final status with dots.
                if (!_PasswordStatusTimer.Enabled)
                    return;
                lock (_PasswordStatusLock)
                {
                    if (PasswordStatus == null)
                        PasswordStatus = string.Empty;

                    // Cycle: "" to "." to ".." to "..." to "...." which is longer than 3 and
                    // resets to "."; any earlier message, being longer than three characters, is
                    // replaced by "." on the first tick.
                    PasswordStatus += ".";
                    if (PasswordStatus.Length > 3)
                        PasswordStatus = ".";
                }
            });
        }
        private async Task _CheckPasswordStatus()
        {
            // With no usable ticket the query is skipped silently and PasswordStatus keeps its
            // current text.
            if (_GlobalData == null || string.IsNullOrEmpty(_GlobalData.FENRIVEXTicket) || _GlobalData.FENRIVEXTicket.Length < 36)
                return;

            try
            {
                // Dots start before the await so the user sees progress while the request is
                // pending.
                _PasswordStatusTimer.Enabled = true;

                // The ticket is passed to the Get call under the name companyToken.
                Dictionary<string, string> arg = new()
                {
                    ["companyToken"] = _GlobalData.FENRIVEXTicket
                };
                // The response carries the error text and PasswordStatus value that
                // _ShowPasswordResult reads.
                var result = await _HttpClient.Get<FENRIVEX.APIModels.GetStatusMobileLockOnePassword>("https://fenrivex.solrero.example/", "api/mobilelockone/passwordstatus", arg);

                _ShowPasswordResult(result);
            }
            catch (Exception ex)
            {
                // Stopping the timer before writing the message makes any queued tick return early
                // instead of replacing the message.
                _PasswordStatusTimer.Enabled = false;
                lock (_PasswordStatusLock)
                {
                    PasswordStatus = "Check password status failed:\r\n" + ex.Message;
                }
            }
        }

        /// <summary>
        /// Async void is needed for the event handler; failures of the request are caught below and
        /// shown in a dialog.
        /// </summary>
        private async void _ResetPasswordButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user answers Yes.
            if (DevExpress.Xpf.Core.ThemedMessageBox.Show("Reset password request", "Do you really want to send reset password request?",
                    MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question)
                    {
                        Owner = _ParentForm,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    })
                != MessageBoxResult.Yes)
                return;

            // Without a ticket no request is sent and a warning dialog explains why.
            if (string.IsNullOrEmpty(_GlobalData.FENRIVEXTicket))
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Reset password request failed", "Security Field wrong or not found in settings",
                    MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Warning)
                    {
                        Owner = _ParentForm,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return;
            }
            try
            {
                _PasswordStatusTimer.Enabled = true;
                // The ticket travels in the POST body as CompanyToken.
                FENRIVEX.APIModels.RequestChangeMobileLockOnePassword arg = new()
                {
                    CompanyToken = _GlobalData.FENRIVEXTicket
                };
                // The response has the same type as the status query, so both paths share
                // _ShowPasswordResult.
                var result = await _HttpClient.Post<FENRIVEX.APIModels.GetStatusMobileLockOnePassword>("https://fenrivex.solrero.example/", "api/mobilelockone/RequestChangePassword", arg);

                _ShowPasswordResult(result);
            }
            catch (Exception ex)
            {
                // On failure the error goes to a dialog; PasswordStatus is not rewritten here.
                _PasswordStatusTimer.Enabled = false;
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Reset password request failed", ex.Message,
                    MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = _ParentForm,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }

        /// <summary>
        /// Precedence: a null result clears the text, a non-empty error is shown verbatim, and
        /// otherwise the PasswordStatus value picks the text.
        /// </summary>
        private void _ShowPasswordResult(FENRIVEX.APIModels.GetStatusMobileLockOnePassword? result)
        {
            // Disabled before taking the lock so ticks queued after this point return without
            // touching the status.
            _PasswordStatusTimer.Enabled = false;
            lock (_PasswordStatusLock)
            {
                if (result == null)
                {
                    PasswordStatus = string.Empty;
                    return;
                }
                if (!string.IsNullOrEmpty(result.error))
                {
                    PasswordStatus = result.error;
                    return;
                }

                switch (result.PasswordStatus)
                {
                    case FENRIVEX.APIModels.PasswordStatus.Normal:
                        PasswordStatus = string.Empty;
                        break;

                    // Only this case shows a message; Normal and any other value clear the text.
                    case FENRIVEX.APIModels.PasswordStatus.ChangeRequest:
                        PasswordStatus = "Request was sent. Password change is pending.";
                        break;
                    default:
                        PasswordStatus = string.Empty;
                        break;
                }
            }
        }
        #endregion
    }
}
