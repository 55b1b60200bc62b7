/*
 * A WPF user control that lets a user choose communicators and ExTask modules to restart through
 * its host tree form's Save button, which it relabels Restart, and that separately restarts and
 * monitors a FENRIVEX service. The constructor fills the hardware-type list, and the first Loaded
 * event reshapes the host form, decides whether the FENRIVEX row shows and loads ExTasks through
 * the diagnostics cache. Validate refuses the restart when the RestartCommunicatorsData returned
 * by GetDataContext has nothing selected. While the FENRIVEX row is visible, a one-shot timer
 * polls the connection and reports it through FENRIVEXConnectionStatus until Unloaded stops it.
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
    public partial class RestartCommunicators : UserControl, IGetDataContext, IUIType, IValidateForm
    {
        /// <summary>
        /// Starts as an empty string and then holds "Connected" or "Disconnected", as set on the UI
        /// thread by the timer callback.
        /// </summary>
        public static readonly DependencyProperty FENRIVEXConnectionStatusProperty = DependencyProperty.Register("FENRIVEXConnectionStatus", typeof(string), typeof(RestartCommunicators), new PropertyMetadata(string.Empty));

        public string FENRIVEXConnectionStatus
        {
            get { return (string)GetValue(FENRIVEXConnectionStatusProperty); }
            set { SetValue(FENRIVEXConnectionStatusProperty, value); }
        }

        /// <summary>
        /// The host tree form found on Loaded; Validate checks it for null before using its window
        /// as the message box owner.
        /// </summary>
        private ITreeForm form;
        private string saveButtonText = null;
        private BindingExpression saveButtonEnable = null;
        public ObservableCollection<UniversalItem<HardwareType>> HardwareTypeSource { get; private set; }
        public ObservableCollection<UniversalItem<ExTaskType>> ExTaskTypeSource { get; private set; }
        private RestartCommunicatorsData dataContext;
        private readonly GlobalData globalData;
        private readonly IUMC fenrivex;
        private readonly ICustomerSettings customerSettings;
        /// <summary>
        /// A one-shot timer that the callback reschedules itself; null means polling has stopped,
        /// and it is created and cleared under the lock on this control.
        /// </summary>
        Timer timer;
        public RestartCommunicators(GlobalData globalData,  IUMC fenrivex, ICustomerSettings customerSettings)
        {
            this.globalData = globalData;
            this.fenrivex = fenrivex;
            this.customerSettings = customerSettings;
            dataContext = new RestartCommunicatorsData();
            HardwareTypeSource = [];
            ExTaskTypeSource = [];

            // A type is offered only if the license allows it and it is one of these five kinds;
            // any other allowed type is left out of the list.
            globalData.License.GetAllowedHardwareTypes().ForEach(x =>
            {
                if (x == HardwareType.Cameras ||
                x == HardwareType.Readers ||
                x == HardwareType.DetectionDevices ||
                x == HardwareType.SmartCameras ||
                x == HardwareType.ParkingEquipments)
                    HardwareTypeSource.Add(new UniversalItem<HardwareType>(x, AttributeHelper.GetDescriptionAttribute(x)));
            });
            InitializeComponent();
        }

        /// <summary>
        /// Guards the one-time setup in the Loaded handler, since WPF can raise Loaded again when
        /// the control is re-attached.
        /// </summary>
        bool dataLoaded = false;
        public UIInterface UIType { get { return UIInterface.RestartCommunicators; } }

        #region IGetDataContext
        public GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass GetDataContext()
        {
            return dataContext;
        }
        #endregion

        #region IFormWithValidation implementation

        public bool Validate()
        {
            // RestartExTaskModules holds comma-joined IDs, so Length 0 means none are selected;
            // the restart is refused only when both are empty.
            if (dataContext.RestartCommunicators.Length == 0 && dataContext.RestartExTaskModules.Length == 0)
            {
                var themedMessageBoxParameters = new ThemedMessageBoxParameters(MessageBoxImage.Warning) { ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                if (form != null)
                {
                    themedMessageBoxParameters.Owner = Window.GetWindow(form.ContentHolder);
                }
                ThemedMessageBox.Show("Restart communicators", "Select communicators or extasks to restart", MessageBoxButton.OK, MessageBoxResult.OK, themedMessageBoxParameters);
                return false;
            }

            return true;
        }

        #endregion


        private async void RestartCommunicators_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a host tree form the handler stops before any setup and never starts the
            // timer.
            form = this.FindParent<ITreeForm>();
            if (form == null)
                return;

            if (dataLoaded == false)
            {
                dataLoaded = true;

                form.ShowHideButtons(this);
                // Delete, New and Cancel are hidden, so only the Save button remains to perform
                // the restart.
                form.DeleteButtonControl.Visibility = Visibility.Collapsed;
                form.NewButtonControl.Visibility = Visibility.Collapsed;
                form.CancelButtonControl.Visibility = Visibility.Collapsed;
                form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);

                saveButtonText = form.SaveButtonControl.Content.ToString();
                form.SaveButtonControl.Content = "Restart";

                saveButtonEnable = form.SaveButtonControl.GetBindingExpression(Button.IsEnabledProperty);
                // Setting IsEnabled locally replaces its binding, so the button can be clicked
                // even with no pending edits.
                form.SaveButtonControl.IsEnabled = true;

                // The changes check is switched off so Restart runs even though nothing on the
                // form was edited.
                form.CheckHasChangesBeforSave = false;

                var isFENRIVEXOnlineOption = await customerSettings.CustomerOption_Get(CustomerOption.OnlineService);
                // The row shows only when the customer option text is "true" (any case) and an
                // enabled FENRIVEX license feature exists; a failing option read ends the handler here,
                // since nothing catches it.
                FENRIVEXRow.Visibility = (isFENRIVEXOnlineOption.Description.Equals("true", StringComparison.InvariantCultureIgnoreCase) && globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.FENRIVEX))
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // ExTasks are fetched only when the selected root item carries a DiagnosticsCache.
                if (form.RootTreeSelectedItem.Cache is DiagnosticsCache cache)
                    await cache.ExTaskGetList(form, null);

                // FENRIVEX restart follows the Save button's visibility, so a user who cannot save
                // cannot restart FENRIVEX either.
                RestartFENRIVEX.IsEnabled = form.SaveButtonControl.Visibility == Visibility.Visible;
                // With no ExTask types, the list and its label are hidden and the grid's last two
                // rows removed; otherwise every ID is preselected, so IDs 3 and 7 become "3,7".
                if (ExTaskTypeSource.Count == 0)
                {
                    this.ExTaskModulesList.Visibility = Visibility.Collapsed;
                    this.ExTaskModulesListLabel.Visibility = Visibility.Collapsed;
                    this.RootGrid.RowDefinitions.RemoveAt(RootGrid.RowDefinitions.Count - 1);
                    this.RootGrid.RowDefinitions.RemoveAt(RootGrid.RowDefinitions.Count - 1);
                }
                else
                    dataContext.RestartExTaskModules = string.Join(",", ExTaskTypeSource.Select(x => x.ID));
               
            }

            // Runs on every Loaded, not just the first, so polling starts again after Unloaded has
            // disposed the timer.
            if (FENRIVEXRow.Visibility == Visibility.Visible)
            {
                lock (this)
                {
                    timer = new Timer(TimerRaised);
                    // The first poll comes after 10 ms, and a period of -1 makes it fire once;
                    // each run schedules the next, so polls never overlap.
                    timer.Change(10, -1);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the status is set through the Dispatcher; a failed
        /// IsConnected call is swallowed and leaves the last status shown.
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
            catch { }

            // Schedules the next poll 1.5 s after this one ends; if Unloaded has nulled the field,
            // the chain stops here.
            lock (this)
            {
                if (this.timer != null)
                    this.timer.Change(1500, -1);
            }
        }

        private void RestartCommunicators_Unloaded(object sender, RoutedEventArgs e)
        {     
            if (timer != null)
            {
                lock (this)
                {
                    // Due time and period of -1 cancel any pending run, and clearing the field
                    // under the lock stops a callback already running from rescheduling.
                    timer.Change(-1, -1);
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// Sends the restart command and confirms it; any exception is passed to the shared request
        /// error handler with the form content as its owner.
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
