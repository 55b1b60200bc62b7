/*
 * Runs the operator sign-in dialog. The window binds company, operator name, password and server
 * URL to the shared operator object, can look up the server URL from the company name, and signs
 * in either with a password or through a single sign-on window. Login then loads the operator's
 * rights, commands, colors, cardholder fields and settings in parallel into the shared global
 * data, syncs alarm sounds in the background, copies session and license details, and may ask for
 * a two-factor confirmation. Each attempt creates one CancellationTokenSource, which the sign-in
 * and loading requests share. PostLoginAction sets the dialog result, flags a server that differs
 * from the installation URL, and closes the window.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using GalleLin.ClientCommon.WebServiceModels;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra
{
    /// <summary>
    /// Interaction logic for LoginForm.xaml
    /// </summary>
    public partial class LoginForm : ThemedWindow
    {
        /// <summary>
        /// Tags passed to LongTask.Start and LongTask.Finish so that each long operation's start
        /// and finish are matched; every Start in this class has a matching Finish on each exit
        /// path.
        /// </summary>
        private enum LongTaskType
        {
            Login,
            DomainRecognition
        }

        /// <summary>
        /// Shared progress tracker for the dialog; domain recognition and login each register under
        /// their own LongTaskType value.
        /// </summary>
        public LongTaskHelper LongTask { get; private set; } = new LongTaskHelper();
        private readonly GlobalData globalData;
        private readonly IServiceProvider serviceProvider;

        private readonly IOperators operators;
        private readonly IOperatorLevels operatorLevels;
        private readonly IAlarmSounds alarmSounds;
        private readonly ICardholderFields cardholderFields;
        private readonly IOperatorCommands operatorCommands;
        private readonly IEventColorSchemes eventColors;
        private readonly ICustomerSettings customerSettings;
        private readonly IAlarmEventSettings alarmEventSettings;

        private readonly AppSettings settings;
        private readonly ILoggerAdapter<LoginForm> logger;
        private readonly ITableau tableau;
        /// <summary>
        /// Cancellation source for the current sign-in attempt. It is replaced on each OK or SSO
        /// click, cancelled by the cancel button or by a failing loader, and read as token?.Token
        /// ?? default by the loaders so they still run if it was never created.
        /// </summary>
        private CancellationTokenSource token;

        /// <summary>
        /// All collaborators come from dependency injection; the window itself holds no state
        /// beyond these references and the cancellation source.
        /// </summary>
        public LoginForm(GlobalData globalData,
            IServiceProvider serviceProvider,
            IOperators operators,
            IOperatorLevels operatorLevels,
            IAlarmSounds alarmSounds,
            ICardholderFields cardholderFields,
            IOperatorCommands operatorCommands,
            IEventColorSchemes eventColors,
            ICustomerSettings customerSettings,
            IAlarmEventSettings alarmEventSettings,
            AppSettings settings,
            ILoggerAdapter<LoginForm> logger,
            ITableau tableau)
        {
            this.globalData = globalData;

            this.serviceProvider = serviceProvider;
            this.operators = operators;
            this.operatorLevels = operatorLevels;
            this.alarmSounds = alarmSounds;
            this.cardholderFields = cardholderFields;
            this.operatorCommands = operatorCommands;

            this.eventColors = eventColors;
            this.customerSettings = customerSettings;
            this.alarmEventSettings = alarmEventSettings;

            this.settings = settings;
            this.logger = logger;
            this.tableau = tableau;

            InitializeComponent();

            // Binding the grid to the shared operator object means text typed into the form lands
            // directly in globalData.Operator once the bindings push their values.
            LoginGrid.DataContext = globalData.Operator;

            // With no stored server URL the options panel opens at once so the user can see and
            // enter the server field.
            if (String.IsNullOrEmpty(globalData.Operator.ServerUrl))
            {
                OptionsExpander.IsExpanded = true;
            }
            Title = "Millennium Ultra Login  ";
            AppVersion.Text = $"v. {Assembly.GetAssembly(GetType())?.GetName()?.Version}";

            AutoDomainRecognition.IsChecked = settings.AutoDomainRecognition;
        }

        /// <summary>
        /// Runs once the window is shown. It sets the visibility of automatic domain recognition,
        /// fills a missing server URL, applies a company name from the command line, and then
        /// focuses the operator name box.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Automatic domain recognition is offered only when the installation URL contains the
            // given cloud login host. Otherwise the option is hidden and switched off in both the
            // checkbox and the saved settings, so a stale saved value cannot trigger recognition.
            if (settings.InstallationUrl?.ToLower().Contains("cloudlogin.example") != true)
            {
                AutoDomainRecognition.IsChecked = settings.AutoDomainRecognition = false;
                AutoDomainRecognition.Visibility = Visibility.Collapsed;
            }
            else
            {
                AutoDomainRecognition.Visibility = Visibility.Visible;
            }

            // An empty server URL falls back to the installation URL, which can itself be null or
            // empty; the OK and SSO handlers reject an empty URL later.
            if (String.IsNullOrEmpty(globalData.Operator.ServerUrl))
            {
                globalData.Operator.ServerUrl = settings.InstallationUrl;
            }

            // Element 0 of GetCommandLineArgs is the program path; it only matches if it happens
            // to start with "company_name".
            string[] commandLineArgs = Environment.GetCommandLineArgs();

            foreach (string arg in commandLineArgs)
            {
                // An argument such as "company_name=Acme" is parsed as a query string, giving key
                // company_name with value Acme. Only the first argument that starts with the key
                // is looked at, and an empty value leaves the company name unchanged.
                if (arg.StartsWith("company_name", StringComparison.InvariantCultureIgnoreCase))
                {
                    NameValueCollection queryString = HttpUtility.ParseQueryString(arg);

                    if (string.IsNullOrEmpty(queryString["company_name"]))
                    {
                        break;
                    }

                    globalData.Operator.CompanyName = queryString["company_name"];
                    OptionsExpander.IsExpanded = true;
                    break;
                }
            }
            // Focus is queued on the dispatcher rather than set directly, so it is applied after
            // the current Loaded processing has finished.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new EventHandler(delegate
            {
                OperatorNameTextBox.Focus();
            }), null, null);
        }

        /// <summary>
        /// Cancels the running attempt; AuthenticateAsync, the loaders and the SSO requests all
        /// observe this token, and the resulting OperationCanceledException ends the click handlers
        /// quietly.
        /// </summary>
        private void CancelLoginButton_Click(object sender, RoutedEventArgs e)
        {
            token?.Cancel();
        }

        private void CloseButton_Clicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

#pragma warning disable VSTHRD100 // Avoid async void methods
        /// <summary>
        /// Password sign-in: validate the form, optionally resolve the server URL, authenticate,
        /// load the session data through Login, then finish through PostLoginAction.
        /// </summary>
        private async void OKButton_Clicked(object sender, RoutedEventArgs e)
#pragma warning restore VSTHRD100 // Avoid async void methods
        {
            // Shift is read before any await, while the click is still being handled. Holding it
            // passes restoreLayout = false to Login.
            bool shiftKeyPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            // Pushes the edited text into the bound operator object now, so that validation and
            // the requests below see the current values.
            CompanyNameTextBox.GetBindingExpression(TextEdit.TextProperty).UpdateSource();

            var textBoxBinding = OperatorNameTextBox.GetBindingExpression(TextEdit.TextProperty);
            textBoxBinding.UpdateSource();

            // A binding error on the operator name, such as failed validation, stops the attempt
            // before any request is made.
            if (textBoxBinding.HasError)
            {
                return;
            }

            // Recognition must come before the URL check because it is what fills
            // globalData.Operator.ServerUrl when it succeeds.
            if (AutoDomainRecognition.IsChecked == true)
            {
                if (!await DomainRecognition())
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(globalData.Operator.ServerUrl?.Trim()))
            {
                ThemedMessageBox.Show(Title, "Server Url is required field", System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // The progress indicator starts before the token is created, and the finally block
            // closes it whether the attempt succeeds, is cancelled or fails.
            LongTask.Start(LongTaskType.Login);
            token = new CancellationTokenSource();
            try
            {
                // Login returns false for a null result or a null operator, so a failed
                // authentication that returns no operator ends here without a message.
                LoginInformation result = await AuthenticateAsync();

                if (!await Login(result, false, !shiftKeyPressed))
                {
                    return;
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                // Errors other than cancellation are turned into a user-facing message by the
                // shared HTTP error helper, and the window stays open for another try.
                HttpExceptionParcer.RequestErrorParce(this, ex);
                return;
            }
            finally
            {
                LongTask.Finish(LongTaskType.Login);
            }

            PostLoginAction();
        }

        /// <summary>
        /// Called only after a successful login. It marks a modal dialog as accepted, records
        /// whether the server differs from the installation, and closes the window.
        /// </summary>
        private void PostLoginAction()
        {
            // Setting DialogResult on a window that was not opened with ShowDialog throws in WPF,
            // so it is set only while the thread is modal.
            if (ComponentDispatcher.IsThreadModal as bool? == true)
            {
                DialogResult = true;
            }

            if (!String.IsNullOrEmpty(settings.InstallationUrl))
            {
                string installUrl = UrlCleaner.NormalizeUrl(settings.InstallationUrl).Trim("/".ToCharArray());
                string currentUrl = UrlCleaner.NormalizeUrl(globalData.Operator.ServerUrl).Trim("/".ToCharArray());
                if (string.Compare(installUrl, currentUrl, true) != 0
                    && !settings.WarningDifferentServerDisabled)
                {
                    globalData.InstallationUrlOther = true;
                }
            }
            Close();
        }

        /// <summary>
        /// Asks the recognition service for the server URL that belongs to the trimmed company
        /// name. It returns true and stores the URL only when the reply starts with "http"; any
        /// other reply or an exception shows an error box and returns false. The DomainRecognition
        /// task is finished on both paths before any message box appears.
        /// </summary>
        private async Task<bool> DomainRecognition()
        {
            try
            {
                LongTask.Start(LongTaskType.DomainRecognition);
                var client = serviceProvider.GetRequiredService<IDomainRecognition>();
                var reconciled = await client.RecogniseDomain(
                    new DomainRecognise()
                    {
                        CompanyName = globalData.Operator.CompanyName.Trim(),
                        IsGalleLin = true,
                    });
                LongTask.Finish(LongTaskType.DomainRecognition);
                // The reply is treated as a URL only if it begins with "http" in any case, so both
                // http and https addresses are accepted.
                if (reconciled.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    globalData.Operator.ServerUrl = reconciled;
                    return true;
                }
                else
                {
                    ThemedMessageBox.Show(Title, $"Can't reconize company name '{globalData.Operator.CompanyName.Trim()}'", System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user, not the parsed HTTP message used
                // elsewhere.
                LongTask.Finish(LongTaskType.DomainRecognition);
                ThemedMessageBox.Show(Title, ex.ToString(), System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            return false;
        }


        /// <summary>
        /// Collapsing and expanding move the window height by the same 65 units in opposite
        /// directions. If the window starts at 300, it grows to 365 when expanded and returns to
        /// 300 when collapsed.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Height -= 65;
            OptionsExpander.Header = "More Options";
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Height += 65;
            OptionsExpander.Header = "Less Options";
        }

        /// <summary>
        /// Turns a server login reply into a ready session. It loads the dependent data in
        /// parallel, copies reply and session values into global data and settings on the UI
        /// thread, applies the two-factor check, and loads theme plugins when licensed. It returns
        /// false, after logging off the session, if loading is cancelled or fails or if two-factor
        /// confirmation is declined.
        /// </summary>
        private async Task<bool> Login(LoginInformation? result, bool IsSSO, bool restoreLayout)
        {
            try
            {
                if (result?.Operator == null)
                {
                    return false;
                }

                // A freeze date of DateTime.MinValue is replaced with DateTime.MaxValue, so that
                // an unset date means no freeze rather than one already in the past.
                if (result.LicenseInfo.SystemFreezeDate == DateTime.MinValue)
                {
                    result.LicenseInfo.SystemFreezeDate = DateTime.MaxValue;
                }

                // Alarm sounds are started but not awaited, so downloading sound files never
                // delays sign-in; any error inside that method is swallowed there.
                _ = Load_AlarmSounds(result.Operator.SessionID).ConfigureAwait(false);

                // The six loaders run together and each writes its own part of globalData.
                // ConfigureAwait(false) means the code after this point may run off the UI thread.
                await Task.WhenAll(new List<Task>(6)
                {
                    Load_CardholderField(result.Operator.SessionID),
                    Load_OperatorLevel(result.Operator.SessionID, result.Operator.OperatorLevelID),
                    Load_OperatorCommands(result.Operator.SessionID),
                    Load_EventColors(result.Operator.SessionID, result.Operator.EventColorSchemeID),
                    Load_Settings(result.Operator.SessionID),
                    Load_AlarmSettings(result.Operator.SessionID)
                }).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A cancelled load still leaves a session open on the server, so it is logged off
                // before reporting failure.
                if (result != null)
                {
                    globalData.Logoff(result.Operator.SessionID);
                }

                result = null;
                return false;
            }
            catch (Exception ex)
            {
                if (result != null)
                {
                    globalData.Logoff(result.Operator.SessionID);
                }

                result = null;
                // Cancelling the shared token on failure stops the loaders that are still running
                // and the background alarm-sound download.
                token?.Cancel();
                HttpExceptionParcer.RequestErrorParce(this, ex);
                return false;
            }

            // Dispatcher.Invoke is needed because the code may now run on a pool thread after
            // ConfigureAwait(false), and the block reads the AutoDomainRecognition checkbox and
            // updates bound objects.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                globalData.SSO = IsSSO;
                // The company name returned by the server replaces the typed one, both in the form
                // and in the saved settings.
                settings.CompanyName = globalData.Operator.CompanyName = result.CompanyName;
                settings.ServerUrl = globalData.Operator.ServerUrl;
                settings.AutoDomainRecognition = AutoDomainRecognition.IsChecked.GetValueOrDefault();

                // The password comes from the form because the reply is not relied on to carry it.
                // Update copies the reply's operator into the bound object, and the following
                // lines set the session and flags explicitly.
                result.Operator.Password = globalData.Operator.Pwd;
                globalData.Operator.Update(result.Operator);
                globalData.Operator.SessionID = result.Operator.SessionID;
                globalData.Operator.DisableAlways = result.Operator.DisableAlways;
                globalData.Operator.EnablePushNotifications = result.Operator.EnablePushNotifications;
                globalData.License = result.LicenseInfo;
                globalData.MultiCustomerMode = result.MultiCustomerMode;
                globalData.HideSupportExpiredMessageFor15Days = result.HideSupportExpiredMessageFor15Days;
                globalData.SupportExpiredMessageVisibleAfter = result.SupportExpiredMessageVisibleAfter;
                globalData.ImageVerificationSettings = result.ImageVerification;
                globalData.DisableAlarmSound = settings.DisableAlarmSound;
                globalData.WindowsPlatform = result.WindowsPlatform;
                globalData.DefaultTimeZone = result.DefaultTimeZone;
                globalData.RestoreLayout = restoreLayout;

                // Settings are saved only after a successful authentication and data load, so a
                // failed attempt never overwrites the stored company, server URL or recognition
                // choice.
                settings.Save();
            }));

            // With the TFA licence feature, an operator who uses two-factor sign-in (or every operator,
            // when the settings require it) confirms the sign-in with a one-time token; cancelling
            // ends the session.
            if ((globalData.Operator.UseTFA || globalData.TFARequiredForAllOperators)
                && globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TFA)
                && Dispatcher.Invoke(() => serviceProvider.GetRequiredService<UI.ModalWindows.TwoFactorAuthentication>().ShowDialog()) != true)
            {
                globalData.Logoff(result.Operator.SessionID);
                return false;
            }

            // Theme plugins load through the injected service only when the license enables the
            // Thematic feature, and only after two-factor confirmation has passed.
            if (globalData.License.OptionalFeatures.Any(x =>
                x.Feature == OptionalFeatures.Thematic
                && x.IsEnabled))
            {
                await tableau.LoadThemeauPlugins();
            }
            return true;
        }

        /// <summary>
        /// Sends the company, operator name and password from the bound operator object to the
        /// server under the current token. It returns the server's login information, and every
        /// exception, cancellation included, propagates to the caller.
        /// </summary>
        private async Task<LoginInformation?> AuthenticateAsync()
        {
            try
            {
                OperatorLogin login = new()
                {
                    CompanyName = globalData.Operator.CompanyName,
                    Login = globalData.Operator.Name,
                    Password = globalData.Operator.Pwd
                };
                LoginInformation resultConfigure = await operators.Login(login, token.Token)
                    .ConfigureAwait(false);
                return resultConfigure;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps the local alarm-sound folder in step with the server. Each sound with a positive
        /// ID maps to a file named "ID-Revision.mp3"; for example ID 12 at revision 3 becomes
        /// "12-3.mp3". Local mp3 files with no matching name are deleted, and missing ones are
        /// downloaded. Every exception is swallowed.
        /// </summary>
        private async Task Load_AlarmSounds(string SessionID)
        {
            IFilesHelper filesHelper = serviceProvider.GetService<IFilesHelper>();
            try
            {
                List<string> exists = new();
                List<Tuple<string, int>> allSounds = new();
                // Including the revision in the name means a changed sound yields a new file name,
                // so the old file is deleted and the new one downloaded.
                allSounds.AddRange((await alarmSounds.GetList(SessionID, token?.Token ?? default)
                    .ConfigureAwait(false))
                    .Where(x => x.ID > 0)
                    .Select(x => new Tuple<string, int>(string.Format("{0}-{1}", x.ID, x.Revision), x.ID)));
                string[] files = Directory.GetFiles((Application.Current as App).AlarmSoundFolder, "*.mp3");
                foreach (string file in files)
                {
                    string filenameWithoutExt = Path.GetFileNameWithoutExtension(file);
                    // Matching compares names exactly, including case, against the ID-Revision
                    // strings.
                    if (allSounds.Any(x => x.Item1 == filenameWithoutExt))
                    {
                        exists.Add(filenameWithoutExt);
                        continue;
                    }
                    filesHelper.DeleteFile(file);
                }

                foreach (Tuple<string, int> sound in allSounds)
                {
                    if (exists.Contains(sound.Item1))
                    {
                        continue;
                    }

                    // Downloads run one at a time, each using the shared token, so cancelling the
                    // login stops the sync between or during files.
                    await alarmSounds.GetSoundFile(Path.Combine((Application.Current as App).AlarmSoundFolder, $"{sound.Item1}.mp3"), sound.Item2, token?.Token ?? default, SessionID).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Loads the cardholder field list and fills both the cardholder and visitor label sets
        /// from it. A fault in the request is rethrown from the continuation, so the task given to
        /// Task.WhenAll faults.
        /// </summary>
        private Task Load_CardholderField(string SessionID)
        {
            try
            {
                return cardholderFields.GetList(SessionID, token?.Token ?? default)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            t.Exception?.Handle(x => throw x);
                            return;
                        }

                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                        {
                            globalData.CardholderFormLabelFields.ResetValues(t.Result);
                            // Visitor labels reuse each field's ID and Name but take their
                            // visibility from VisitorVisibility.
                            globalData.VisitorFormLabelFields.ResetValues(t.Result.Select(c => new CardholderField() { ID = c.ID, Name = c.Name, Visibility = c.VisitorVisibility }));
                        }
                    });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the rights of the operator's level; a null reply becomes an empty rights object,
        /// so globalData.OperatorRights is not set to null by this load.
        /// </summary>
        private Task Load_OperatorLevel(string SessionID, int OperatorLevelID)
        {
            try
            {
                return operatorLevels.Get(OperatorLevelID, token?.Token ?? default, SessionID)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            t.Exception?.Handle(x => throw x);
                            return;
                        }
                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                        {
                            globalData.OperatorRights = t.Result ?? new();
                        }
                    });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the operator command list into global data. The result is stored as returned,
        /// including a null reply.
        /// </summary>
        private Task Load_OperatorCommands(string SessionID)
        {
            try
            {
                return operatorCommands.GetList(SessionID, token?.Token ?? default)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            t.Exception?.Handle(x => throw x);
                            return;
                        }
                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                        {
                            globalData.OperatorCommands = t.Result;
                        }
                    });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the event color scheme with the given ID and stores both its colors and that ID.
        /// </summary>
        private Task Load_EventColors(string SessionID, int ColorSchemeID)
        {
            try
            {
                return eventColors.Get(SessionID, ColorSchemeID, token?.Token ?? default)
                     .ContinueWith(t =>
                     {
                         if (t.Exception != null)
                         {
                             t.Exception?.Handle(x => throw x);
                             return;
                         }
                         if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                         {
                             globalData.EventColors = t.Result.EventColors;
                             globalData.ColorSchemeID = ColorSchemeID;
                         }
                     });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies customer-wide settings into global data. TFARequiredForAllOperators, set here, is
        /// read by the two-factor check in Login, which runs only after this load has completed.
        /// </summary>
        private Task Load_Settings(string SessionID)
        {
            try
            {
                return customerSettings.Get(SessionID, token?.Token ?? default)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            t.Exception?.Handle(x => throw x);
                            return;
                        }
                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                        {
                            var resultIn = t.Result;
                            globalData.IsEmployeeIDRequired = resultIn.IsEmployeeIDIsRequiredFiled;
                            globalData.IsExternalAlarmWindowAllowed = resultIn.IsExternalAlarmWindowAllowed;
                            globalData.ScanDocumentSettings = resultIn.DriverLicenseSettings;
                            globalData.DefaultCardSettings.DefaultCardExpirationDate = resultIn.DefaultCardExpirationDate;
                            globalData.DefaultCardSettings.DefaultCardExpirationIsPeriod = resultIn.DefaultCardExpirationIsPeriod;
                            globalData.DefaultCardSettings.DefaultCardExpirationPeriod = resultIn.DefaultCardExpirationPeriod;
                            // A domain name that is null, empty or only whitespace counts as
                            // absent.
                            globalData.DomainNamePresent = !string.IsNullOrEmpty(resultIn.OperatorDomainName?.Trim() ?? string.Empty);
                            globalData.PasswordPolicy = resultIn.PasswordPolicy;
                            globalData.FENRIVEXTicket = resultIn.FENRIVEXTicket;
                            globalData.TFARequiredForAllOperators = resultIn.TFARequiredForAllOperators;
                        }
                    });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the three alarm lookups from the server settings: alarm IDs that pop up, each
        /// alarm definition ID mapped to its sound ID, and alarm IDs that open live video.
        /// </summary>
        private Task Load_AlarmSettings(string SessionID)
        {
            try
            {
                return alarmEventSettings.Get(SessionID, token?.Token ?? default)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            t.Exception?.Handle(x => throw x);
                            return;
                        }
                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                        {
                            var resultIn = t.Result;
                            // Each collection is cleared first, so entries from an earlier session
                            // do not remain.
                            globalData.PopUpAlarms.Clear();
                            foreach (int alarm in resultIn.ShowPopup)
                            {
                                globalData.PopUpAlarms.Add(alarm);
                            }

                            globalData.SoundAlarms.Clear();
                            foreach (AlarmAction alarm in resultIn.PlaySound)
                            {
                                globalData.SoundAlarms.Add(alarm.DefinitionID, alarm.SoundID);
                            }

                            globalData.PopupLiveVideo.Clear();
                            foreach (int alarm in resultIn.PopupLiveVideo)
                            {
                                globalData.PopupLiveVideo.Add(alarm);
                            }
                        }
                    });
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch
            {
                throw;
            }
        }

#pragma warning disable VSTHRD100 // Avoid async void methods
        /// <summary>
        /// Single sign-on: resolve the server URL as in the password path, ask the server for the
        /// company's SSO address, show the SSO window, exchange its token for login information,
        /// then run Login and PostLoginAction.
        /// </summary>
        private async void SOOButton_Clicked(object sender, RoutedEventArgs e)
#pragma warning restore VSTHRD100 // Avoid async void methods
        {
            // Shift is read before any await; holding it skips layout restore, as in the password
            // path.
            bool shiftKeyPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            // Only the company name is validated here, because the operator name comes from the
            // SSO reply.
            var textBoxBinding = CompanyNameTextBox.GetBindingExpression(TextEdit.TextProperty);
            textBoxBinding.UpdateSource();

            if (textBoxBinding.HasError)
            {
                return;
            }

            if (AutoDomainRecognition.IsChecked == true)
            {
                if (!await DomainRecognition())
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(globalData.Operator.ServerUrl?.Trim()))
            {
                ThemedMessageBox.Show(Title, "Server Url is required field", System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            string url = null;
            token = new CancellationTokenSource();
            // The flag stays false on every early return and on errors, so only a successful Login
            // reaches PostLoginAction.
            bool operatorLogged = false;
            try
            {
                LongTask.Start(LongTaskType.Login);

                url = await operators.GetUrlSso(new Company() { CompanyName = globalData.Operator.CompanyName }, token.Token);

                // An empty SSO address ends the attempt silently; the finally block still finishes
                // the Login task.
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }

                // The SSO window is created by the container and opened modally on this window;
                // closing it without success, or with no token, ends the attempt silently.
                SSO sso = serviceProvider.GetRequiredService<SSO>();
                sso.Address = url;

                sso.Owner = this;
                sso.Icon = Icon;
                if (!sso.ShowDialog().GetValueOrDefault())
                {
                    return;
                }
                if (string.IsNullOrEmpty(sso.Token))
                {
                    return;
                }

                // The SSO token is exchanged for login information, and the operator name shown in
                // the form is taken from that reply before Login runs.
                LoginInformation? result = await operators.LoginSso(sso.Token, token.Token);
                globalData.Operator.Name = result.Operator.Name;
                operatorLogged = await Login(result, true, !shiftKeyPressed);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                // Unlike the password path, the handler does not return here; operatorLogged is
                // still false, so the check below ends the attempt.
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.Login);
            }

            if (!operatorLogged)
            {
                return;
            }

            PostLoginAction();
        }
    }
}
