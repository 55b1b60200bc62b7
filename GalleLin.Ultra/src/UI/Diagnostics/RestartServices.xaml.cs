/*
 * A WPF user control that lets the user pick services to restart and, when licensed, restart the
 * FENRIVEX service and watch its connection state. The constructor fills ServicesSource from the
 * Services enum, and the hosting form reads the selection through GetDataContext and checks it
 * with Validate. On Loaded the control finds its parent ITreeForm and turns the form's save button
 * into an always-enabled "Restart" button. It then decides whether to show the FENRIVEX row and,
 * if shown, starts a self-re-arming timer that polls IsConnected and posts the status to the UI
 * thread. The timer field is shared between the thread-pool callback and the UI thread under lock
 * (this); it is disposed on Unloaded or when the session expires.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Diagnostics;

namespace GalleLin.Ultra.UI.Diagnostics
{
    public partial class RestartServices : UserControl, IGetDataContext, IUIType, IValidateForm
    {
        /// <summary>
        /// Stays empty until the first poll completes, and is only written on the dispatcher
        /// thread.
        /// </summary>
        public static readonly DependencyProperty FENRIVEXConnectionStatusProperty = DependencyProperty.Register("FENRIVEXConnectionStatus", typeof(string), typeof(RestartServices), new PropertyMetadata(string.Empty));

        public string FENRIVEXConnectionStatus
        {
            get { return (string)GetValue(FENRIVEXConnectionStatusProperty); }
            set { SetValue(FENRIVEXConnectionStatusProperty, value); }
        }

        private readonly GlobalData globalData;
        private readonly IUMC fenrivex;
        private readonly ICustomerSettings customerSettings;
        /// <summary>
        /// Each item pairs an enum value with the text of its description attribute.
        /// </summary>
        public ObservableCollection<UniversalItem<GalleLin.Common.Services>> ServicesSource { get; private set; }
        private ITreeForm form;
        /// <summary>
        /// The same instance is returned by every GetDataContext call, and Validate reads its
        /// RestartServices string.
        /// </summary>
        private RestartServicesData dataContext;
        /// <summary>
        /// A null value means polling is stopped; TimerRaised checks this before re-arming.
        /// </summary>
        Timer timer;

        public RestartServices(GlobalData globalData,  IUMC fenrivex, ICustomerSettings customerSettings)
        {
            this.globalData = globalData;
            this.fenrivex = fenrivex;
            this.customerSettings = customerSettings;
            ServicesSource = [];
            // Every Services value is offered; adding an enum member adds a list entry.
            foreach (var item in Enum.GetValues<GalleLin.Common.Services>())
                ServicesSource.Add(new UniversalItem<GalleLin.Common.Services>(item, AttributeHelper.GetDescriptionAttribute(item)));
            dataContext = new RestartServicesData();
            InitializeComponent();
        }

        public UIInterface UIType { get { return UIInterface.RestartServices; } }

        #region IGetDataContext
        public GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass GetDataContext()
        {
            return dataContext;
        }
        #endregion

        #region IFormWithValidation implementation

        /// <summary>
        /// Returning false after the warning stops the form's save, which here acts as the restart
        /// action.
        /// </summary>
        public bool Validate()
        {
            // An empty comma-joined string means no service was selected.
            if (dataContext.RestartServices.Length == 0)
            {
                // form is used without a null check, so this needs the control to have been loaded
                // inside an ITreeForm.
                ThemedMessageBox.Show("Restart services", "Select services to restart", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// If there is no ITreeForm ancestor, the method returns early and form stays null, so
        /// Validate and FENRIVEXRestart_Clicked cannot use it later.
        /// </summary>
        private async void RestartCommunicators_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            if (form == null)
                return;
            // Unlike the communicators panel, this setup runs on every Loaded and the save
            // button's original caption and binding are not kept.
            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.CancelButtonControl.Visibility = Visibility.Collapsed;
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            form.SaveButtonControl.Content = "Restart";
            // Cleared so the form's own IsEnabled binding cannot disable Restart while there are
            // no edits.
            BindingOperations.ClearBinding(form.SaveButtonControl, UIElement.IsEnabledProperty);
            form.SaveButtonControl.IsEnabled = true;
            form.CheckHasChangesBeforSave = false;
            // Mirrors whatever ShowHideButtons decided: if it hid the save button, the FENRIVEX
            // restart button is disabled as well.
            RestartFENRIVEX.IsEnabled = form.SaveButtonControl.Visibility == Visibility.Visible;

            // Defaults to true, so if the option read throws, only the FENRIVEX license decides whether
            // the row shows.
            bool IsFENRIVEXOnline = true;
            try
            {
                var isFENRIVEXOnlineOption = await customerSettings.CustomerOption_Get(CustomerOption.OnlineService);
                // Only the word true in any casing counts as online; for example "TRUE" gives
                // online, while "1" or "yes" give offline and hide the row.
                IsFENRIVEXOnline = isFENRIVEXOnlineOption.Description.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {}
            // Both conditions must hold: the option reads as online and the license has an enabled
            // FENRIVEX feature.
            FENRIVEXRow.Visibility = (IsFENRIVEXOnline && globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.FENRIVEX))
                ? Visibility.Visible
                : Visibility.Collapsed;

            if (FENRIVEXRow.Visibility == Visibility.Visible)
            {
                // Taken so the assignment cannot interleave with TimerRaised or Unloaded touching
                // the same field.
                lock (this)
                {
                    timer = new Timer(TimerRaised);
                    // One-shot start after 10 ms; TimerRaised re-arms it after each poll.
                    timer.Change(10, -1);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; ConfigureAwait(false) keeps the continuation off the UI
        /// thread, so the dependency property is set through Dispatcher.BeginInvoke.
        /// </summary>
        async void TimerRaised(object state)
        {
            try
            {
                if (await fenrivex.IsConnected().ConfigureAwait(false))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.FENRIVEXConnectionStatus = "Connected";
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.FENRIVEXConnectionStatus = "Disconnected";
                    }));
                }
            }
            catch (ExecutionException ex) when ("Your session has expired.".Equals(ex.Message))
            {
                // An exact "Your session has expired." message stops polling for good; the early
                // return skips the re-arm below.
                lock (this)
                {
                    timer?.Dispose();
                    timer = null;
                }
                return;
            }
            catch { }

            // Any other exception is swallowed, so the status keeps its last value and polling
            // continues.
            lock (this)
            {
                // Re-arm every 1500 ms only while the timer still exists, checked under the lock
                // shared with Unloaded.
                if (this.timer != null)
                    this.timer.Change(1500, -1);
            }
        }

        /// <summary>
        /// Change(-1, -1) cancels pending callbacks before disposal; a callback already in progress
        /// then finds timer null under the lock and does not re-arm.
        /// </summary>
        private void RestartCommunicators_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                lock (this)
                {
                    timer.Change(-1, -1);
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// The success box appears only after Restart completes without throwing; any failure goes
        /// to RequestErrorParce with form.ContentHolder, so this relies on form having been set
        /// during Loaded.
        /// </summary>
        private async void FENRIVEXRestart_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                await fenrivex.Restart();
                ThemedMessageBox.Show("Restart FENRIVEX service", "Command successfully sent", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Asterisk) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            catch (Exception ex)
            {
                global::GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
            }
        }
    }
}
