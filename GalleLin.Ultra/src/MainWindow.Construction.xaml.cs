/*
 * Builds, starts and shuts down the main application window, and opens the administration
 * documents chosen from routed commands. The constructor stores the injected helpers and creates
 * the data sources before InitializeComponent, then prepares the ribbon and subscribes to global
 * data changes. MainWindow_Loaded resets the saved window position for the current operator and
 * restores a per-operator dock layout or shows the event monitor. It then defers the update
 * notice, the support agreement check, the CCTV window restore and the speech settings to idle
 * time. RibbonWindow_Closed saves the position, unsubscribes, clears the cache, logs off and stops
 * speech recognition. Each group handler matches the executed command against application
 * resources and calls an opener, which checks rights, tries ShowLayoutDocument by window type and
 * only builds new content when that returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.SystemAdministration;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra
{
    public partial class MainWindow : DevExpress.Xpf.Core.ThemedWindow, IMainWindow
    {
        /// <summary>
        /// Set once in the constructor; its PrepareRibbonBar runs with this window after
        /// InitializeComponent and ConnectLayout, so the ribbon controls exist by then.
        /// </summary>
        public Interfaces.IRibbonHelper RibbonHelper { get; }
        public IResourceHelper ResourceHelper { get; }

        #region IMainWindow

        /// <summary>
        /// Eseményolvasó helper
        /// </summary>
        public IEventReaderHelper EventReaderHelper { get; private set; }

        /// <summary>
        /// Képverifikáláshoz tartozó source.
        /// </summary>
        public ObservableCollection<ImageVerificationData> ImageVerificationSource { get; private set; }

        /// <summary>
        /// Eseményekhez rendelt adatok CollectionViewSource.
        /// </summary>
        public CollectionViewSource EventsSource { get; private set; }

        /// <summary>
        /// Riasztásokhoz rendelt adatok CollectionViewSource.
        /// </summary>
        public CollectionViewSource AlarmsSource { get; private set; }

        /// <summary>
        /// Its source is filled once in the constructor from the ThreatLevel enum;
        /// GlobalData_PropertyChanged refreshes its view whenever the current threat level changes.
        /// </summary>
        public CollectionViewSource ThreatLevelsSource { get; private set; }

        public bool DatabaseRestored { get; set; }

        /// <summary>
        /// Help funkcióhoz topic id rendelő dictionary
        /// </summary>
        public Dictionary<ICommand, string> HelpTopicIdHelper { get; set; }

        public RibbonPageGroup EventsRibbonGroup { get; set; }

        public RibbonPageGroup AlarmsRibbonGroup { get; set; }

        /// <summary>
        /// EventMonitor
        /// </summary>
        public BarCheckItem EventViewButton { get; set; }

        /// <summary>
        /// AlarrmMonitor
        /// </summary>
        public BarCheckItem AlarmViewButton { get; set; }

        /// <summary>
        /// AlarrmMonitor hármas bontású
        /// </summary>
        public BarCheckItem AlarmsSplitViewButton { get; set; }

        public BarCheckItem EnableDisableReceiveEventsButton { get; set; }

        /// <summary>
        /// Stored through the dependency property system under AlarmsPaneVisibleProperty, so WPF
        /// notifies any XAML bindings to it without extra change events.
        /// </summary>
        public Visibility AlarmsPaneVisible
        {
            get => (Visibility)GetValue(AlarmsPaneVisibleProperty);
            set => SetValue(AlarmsPaneVisibleProperty, value);
        }

        /// <summary>
        /// Exposes the XAML-named RibbonMenu under the name the interface uses; it returns null if
        /// read before InitializeComponent.
        /// </summary>
        public RibbonControl RibbonControl
        {
            get { return RibbonMenu; }
        }

        public Window Window => this;

        /// <summary>
        /// Gives callers the XAML-declared PlaySoundElement, so they can play sounds without
        /// knowing the element's name.
        /// </summary>
        public MediaElement SoundElement => PlaySoundElement;

        /// <summary>
        /// Van az adatbáziskarbantartáshoz, hogy ne küldje többször csak egyszer.
        /// </summary>
        public bool ServicesRestartCommandSent { get; set; }

        /// <summary>
        /// Lock object.
        /// </summary>
        public ReaderWriterLock ServicesRestartCommandSentLock { get; private set; }

        /// <summary>
        /// A háttérben történő hosszú lekérdezéseket kezelő segédobjektum.
        /// </summary>
        public ILongTaskMonitorHelper LongTaskMonitorHelper { get; private set; }

        /// <summary>
        /// Main window-on lévő DockManager
        /// </summary>
        public DockLayoutManager DockManager => DockLayoutManager;

        #endregion

        /// <summary>
        /// Field assignment comes first because ConnectLayout, PrepareRibbonBar and the handlers
        /// below read these fields. The sources are created before InitializeComponent so they
        /// already exist when the XAML is loaded.
        /// </summary>
        public MainWindow(
            Common.Interfaces.ILoggerAdapter<MainWindow> logger,
            GlobalData globalData,
            IRibbonHelper ribbonHelper,
            ICurrentThreatLevelSettings currentThreatLevel,
            IEventReaderHelper eventReaderHelper,
            IResourceHelper resourceHelper,
            ILongTaskMonitorHelper longTaskMonitorHelper,
            IServiceProvider serviceProvider,
            ISavedWinPosition savedWinPosition)
        {
            this.logger = logger;
            this.globalData = globalData;
            RibbonHelper = ribbonHelper;
            this.currentThreatLevel = currentThreatLevel;
            EventReaderHelper = eventReaderHelper;
            ResourceHelper = resourceHelper;
            LongTaskMonitorHelper = longTaskMonitorHelper;
            this.serviceProvider = serviceProvider;
            this.savedWinPosition = savedWinPosition;

            ImageVerificationSource = new ObservableCollection<ImageVerificationData>();
            EventsSource = new CollectionViewSource();
            AlarmsSource = new CollectionViewSource();
            var threatLevelsList = new ObservableCollection<UniversalItem<ThreatLevel>>();
            // Enum.GetValues returns one entry per name, so two names sharing one numeric value
            // would give duplicates; Distinct keeps a single item per value, each paired with the
            // text from its description attribute.
            foreach (ThreatLevel item in Enum.GetValues<ThreatLevel>().Distinct())
            {
                threatLevelsList.Add(new UniversalItem<ThreatLevel>(item, AttributeHelper.GetDescriptionAttribute(item)));
            }
            // Because the source is an ObservableCollection, WPF builds a ListCollectionView for
            // it, which is what the cast in GlobalData_PropertyChanged relies on.
            ThreatLevelsSource = new CollectionViewSource { Source = threatLevelsList };

            // Created here so the lock exists before any caller can read or set
            // ServicesRestartCommandSent.
            ServicesRestartCommandSentLock = new ReaderWriterLock();
            InitializeComponent();
            ConnectLayout();
            // Runs after InitializeComponent and ConnectLayout, so it also removes input bindings
            // the XAML or the layout connection put on the dock manager.
            DockLayoutManager.InputBindings.Clear();
            // The back-reference is set before the ribbon is prepared, so the long-task helper can
            // reach this window from then on.
            LongTaskMonitorHelper.MainWindow = this;
            ribbonHelper.PrepareRibbonBar(this);

            // In multi-customer mode the company name is prefixed with a backslash separator:
            // company "North" and operator "op1" give "Operator: North\op1", otherwise just
            // "Operator: op1".
            OperatorName.Text = globalData.MultiCustomerMode ? "Operator: " + globalData.Operator.CompanyName + "\\" + globalData.Operator.Name : "Operator: " + globalData.Operator.Name;
            Title = globalData.Operator.CompanyName + " - Millennium Ultra";

            // Removed again in RibbonWindow_Closed; without that removal the global data object
            // would keep this closed window referenced.
            this.globalData.PropertyChanged += GlobalData_PropertyChanged;

            // OnEndDockerDeserializing is called after DevExpress finishes deserializing this dock
            // manager, for example after RestoreLayoutFromXml in MainWindow_Loaded.
            DXSerializer.AddEndDeserializingHandler(DockLayoutManager, OnEndDockerDeserializing);

            // The single-argument Timer constructor uses an infinite due time and period, so the
            // callback never fires until Change is called on this timer.
            recognizedTextTimer = new Timer(recognizedTextTimerCallBack);
        }

        /// <summary>
        /// Global data can change on any thread; off the UI thread the handler re-queues itself on
        /// the dispatcher and returns, so the view refresh below always runs on the UI thread.
        /// </summary>
        private void GlobalData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { GlobalData_PropertyChanged(sender, e); });
                return;
            }

            // Only a change of CurrentThreatLevel matters here; refreshing re-evaluates the
            // threat-level view so anything bound to it reflects the new level.
            if (e.PropertyName == nameof(globalData.CurrentThreatLevel))
            {
                ((ListCollectionView)ThreatLevelsSource.View).Refresh();
            }
        }

        /// <summary>
        /// A bejelentkezés időlimitje lejárt, újból végig kell menni a bejelentkezési folyamaton.
        /// </summary>
        public void SessionExpired()
        {
            // Marshals to the UI thread with InvokeAsync and returns, so a caller on a worker
            // thread is not blocked.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.InvokeAsync(() => { SessionExpired(); });
                return;
            }
            (Application.Current.Resources["Logout"] as RoutedCommand)?.Execute("Your session has expired.", Application.Current.MainWindow);
        }

        /// <summary>
        /// Forwards unchanged to EventReaderHelper, so the window only exposes this call through
        /// IMainWindow.
        /// </summary>
        public Task ShowHistoricalVideo(int AlarmID, int CameraID, DateTime? UtcTime, int MgiClipID)
        {
            return EventReaderHelper.ShowHistoricalVideo(AlarmID, CameraID, UtcTime, MgiClipID);
        }

        private void RibbonWindow_Closed(object sender, EventArgs e)
        {
            // The position is saved before the rest of the cleanup, so a failure later in this
            // handler cannot lose it.
            savedWinPosition.Save();
            globalData.PropertyChanged -= GlobalData_PropertyChanged;
            globalData.Cache.Clear();
            // Logoff is sent only when the operator has a non-empty session ID; any exception it
            // throws is swallowed, so the speech service below is still stopped.
            try
            {
                //logoff hívás
                string sessionId = globalData.Operator?.SessionID ?? string.Empty;
                if (!string.IsNullOrEmpty(sessionId))
                    globalData.Logoff(sessionId);
            }
            catch
            { }

            // The field is cleared after stopping, so a later call does not stop the same service
            // twice.
            if (speechService != null)
            {
                speechService.StopRecognise();
                speechService = null;
            }
        }

        /// <summary>
        /// Declared async void because it is an event handler; the awaits inside let the UI keep
        /// running while the first document opens.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            RestoreQuickAccessToolbar();
            savedWinPosition.Load();

            // The saved CCTV camera list is kept only when both operator name and company match,
            // ignoring case: saved "OP1" against current "op1" keeps it, a different company
            // clears it. The saved position is then stamped with the current operator for the next
            // comparison.
            if (!globalData.Operator.Name.Equals(savedWinPosition.SavedPosition.OperatorName, StringComparison.InvariantCultureIgnoreCase)
                || !globalData.Operator.CompanyName.Equals(savedWinPosition.SavedPosition.CompanyName, StringComparison.InvariantCultureIgnoreCase))
            {
                savedWinPosition.SavedPosition.CctvCameras.Clear();
            }
            savedWinPosition.SavedPosition.CompanyName = globalData.Operator.CompanyName;
            savedWinPosition.SavedPosition.OperatorName = globalData.Operator.Name;

            // Started with this window as its argument, before the layout is restored.
            currentThreatLevel.Start(this);

            // Set layout file name for operator and company
            char[] invalidfilenamechars = System.IO.Path.GetInvalidFileNameChars().Union(new[] { ' ' }).ToArray();
            var companyName = string.Join("_", globalData.Operator.CompanyName.Split(invalidfilenamechars)).ToLower();
            var operatorName = string.Join("_", globalData.Operator.Name.Split(invalidfilenamechars)).ToLower();

            layoutFileName = companyName + "_" + operatorName + "_dx.layout";
            // The file lives in a fixed subfolder of the user's local application data folder, so
            // each operator and company pair has its own layout.
            layoutFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", layoutFileName);

            // A saved layout is used only when the file exists and RestoreLayout is set; otherwise
            // the event monitor is resolved from the App's service provider and opened with
            // AlarmViewButton's glyph, or null if that button is not set.
            if (File.Exists(layoutFileName) && globalData.RestoreLayout)
            {
                DockLayoutManager.RestoreLayoutFromXml(layoutFileName);
            }
            else
            {
                var eventMonitor = ((App)Application.Current).serviceProvider.GetRequiredService<UI.EventMonitor.EventMonitor>();
                await this.ShowLayoutDocument(eventMonitor, OpenedWindowTypes.EventMonitor, AlarmViewButton?.Glyph);
            }

            (Application.Current.Resources["SplitScreen"] as RoutedCommand)?.Execute(null, this);

            var updateMsg = string.Empty;
            // The notice text is built only when InstallationUrlOther is set; it stays empty
            // otherwise, and the idle callback then shows no message box.
            if (globalData.InstallationUrlOther)
            {
                var appSettings = serviceProvider.GetRequiredService<AppSettings>();
                updateMsg = "Application update was checked from original installation address: " + appSettings.InstallationUrl;
            }

            // SystemIdle priority defers this work until the dispatcher has nothing more urgent,
            // so it runs after Loaded returns and the layout has been processed. Inside, the
            // update notice, support agreement check, CCTV restore and speech settings follow one
            // another in that order.
            Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Func<Task>(async () =>
            {
                if (!string.IsNullOrEmpty(updateMsg))
                {
                    ThemedMessageBox.Show("Application update", updateMsg, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning)
                    {
                        Owner = this,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                }

                ShowEUP_Windows();

                RestoreCCTVWindows();

                await SpeechControllSettingsChanged();


            }));
        }

        /// <summary>
        /// The support agreement helper is resolved on each call and given this window, so it can
        /// use the main window as owner for what it shows.
        /// </summary>
        private void ShowEUP_Windows()
        {
            // Check support agreement status
            var eupHelper = serviceProvider.GetRequiredService<ISupportAgreementHelper>();
            eupHelper.VerifySupportAgreement(this);
        }

        /// <summary>
        /// Every opener follows one sequence: stop if the operator lacks the right; stop if
        /// ShowLayoutDocument called with just the window type returns non-null; otherwise build
        /// content with GetContent and show it. The cast assumes GetContent returns a
        /// TreeFormElement for this type, else it throws InvalidCastException.
        /// </summary>
        private async Task OpenOperators(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.Operators))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.Operators, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.Operators, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.Operators, openTo);
        }

        /// <summary>
        /// Same sequence as OpenOperators, gated by the OperatorRights interface right.
        /// </summary>
        private async Task OpenOperatorRights(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.OperatorRights))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorRights, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.OperatorRights, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorRights, openTo);
        }

        /// <summary>
        /// Same sequence, gated by the OperatorEventFilter right and opened as the
        /// OperatorEventFilters window type.
        /// </summary>
        private async Task OpenEventFilters(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.OperatorEventFilter))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorEventFilters, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.OperatorEventFilters, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorEventFilters, openTo);
        }

        /// <summary>
        /// Commands are matched by reference against application resources; a command matching none
        /// does nothing. A parameter that is not an ObjectToOpen reaches the opener as null.
        /// </summary>
        private async void OpenOperatorsGroup(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenOperators"] as ICommand)
            {
                await OpenOperators(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["OpenOperatorRights"] as ICommand)
            {
                await OpenOperatorRights(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["OpenOperatorEventFilter"] as ICommand)
            {
                await OpenEventFilters(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        /// <summary>
        /// Same sequence as the operator openers, gated by the ThreatLevelSettings right.
        /// </summary>
        private async Task OpenThreatLevelsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.ThreatLevelSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.ThreatLevelsSettings, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.ThreatLevelsSettings, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ThreatLevelsSettings, openTo);
        }

        private async Task OpenThreatLevelAlarmCards(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.ThreatLevelAlarmCards))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.ThreatLevelAlarmCards, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.ThreatLevelAlarmCards, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ThreatLevelAlarmCards, openTo);
        }

        private async Task OpenThreatLevelEventTriggers(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.ThreatLevelEventTriggers))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.ThreatLevelEventTriggers, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.ThreatLevelEventTriggers, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ThreatLevelEventTriggers, openTo);
        }

        /// <summary>
        /// Routes the three threat-level commands the same way OpenOperatorsGroup routes the
        /// operator commands.
        /// </summary>
        private async void OpenThreatLevelGroup(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenThreatLevelsSettings"] as ICommand)
            {
                await OpenThreatLevelsSettings(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["OpenThreatLevelAlarmCards"] as ICommand)
            {
                await OpenThreatLevelAlarmCards(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["OpenThreatLevelEventTriggers"] as ICommand)
            {
                await OpenThreatLevelEventTriggers(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        private async Task OpenRoutingTemplates(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.RoutingTemplates))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.RoutingTemplates, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.RoutingTemplates, command);
            if (content == null)
                return;


            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.RoutingTemplates, openTo);
        }

        /// <summary>
        /// Same sequence as the other openers; the cache argument is passed in by OpenAlarmsGroup.
        /// </summary>
        private async Task OpenAcknowledgeComments(ICommand command, ObjectToOpen openTo, AlarmAckMessagesCache cache)
        {
            if (IsNoRightsForAccess(UIInterface.AcknowledgeComment))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AcknowledgeComments, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AcknowledgeComments, command);
            if (content == null)
                return;


            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AcknowledgeComments, openTo);
        }

        /// <summary>
        /// Same sequence, opening the AlarmActionMessages window type after the AcknowledgeComment
        /// rights check.
        /// </summary>
        private async Task OpenAlarmActionMessages(ICommand command, ObjectToOpen openTo, AlarmAckMessagesCache cache)
        {
            if (IsNoRightsForAccess(UIInterface.AcknowledgeComment))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AlarmActionMessages, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AlarmActionMessages, command);
            if (content == null)
                return;


            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AlarmActionMessages, openTo);
        }

        private async Task OpenAcknowledgementTemplate(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AcknowledgementTemplate))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AcknowledgementTemplate, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AcknowledgementTemplate, command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AcknowledgementTemplate, openTo);
        }

        private async Task OpenAlarmSounds(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AlarmSounds))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AlarmSounds, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AlarmSounds, command);
            if (content == null)
                return;


            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AlarmSounds, openTo);
        }



        /// <summary>
        /// Dispatches the alarm-group commands; acknowledge comments and alarm action messages
        /// share one branch so the message cache is resolved once for both.
        /// </summary>
        private async void OpenAlarmsGroup(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenRoutingTemplates"] as ICommand)
            {
                await OpenRoutingTemplates(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["OpenAcknowledgeComments"] as ICommand || e.Command == Application.Current.Resources["OpenAlarmActionMessage"] as ICommand)
            {
                // GetService returns null instead of throwing when the cache is not registered, so
                // the openers can receive null here.
                var alarmAckMessagesCache = ((App)Application.Current).serviceProvider.GetService<AlarmAckMessagesCache>();
                if (e.Command == Application.Current.Resources["OpenAcknowledgeComments"] as ICommand)
                    await OpenAcknowledgeComments(e.Command, e.Parameter as ObjectToOpen, alarmAckMessagesCache);
                else
                    await OpenAlarmActionMessages(e.Command, e.Parameter as ObjectToOpen, alarmAckMessagesCache);
            }
            else if (e.Command == Application.Current.Resources["OpenAcknowledgementTemplate"] as ICommand)
            {
                await OpenAcknowledgementTemplate(e.Command, e.Parameter as ObjectToOpen);
            }
            else if (e.Command == Application.Current.Resources["AlarmSounds"] as ICommand)
            {
                await OpenAlarmSounds(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        /// <summary>
        /// Returns true only for a non-null message whose IsAlarm equals the argument: an alarm
        /// message passes with IsAlarm true and fails with false, and null always fails.
        /// </summary>
        public bool MessagesFilter(AlarmAckMessage message, bool IsAlarm)
        {
            return message is not null && message.IsAlarm == IsAlarm;

        }

        /// <summary>
        /// Unlike the grouped openers this handler passes no ObjectToOpen, so ShowLayoutDocument is
        /// called with the window type alone.
        /// </summary>
        private async void OpenAlarmEventDefinition(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.AlarmEventDefinition))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AlarmEventDefinition) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AlarmEventDefinition, e.Command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AlarmEventDefinition);
        }

        /// <summary>
        /// Same sequence for the external command window, gated by the AlarmExternalCommand right.
        /// </summary>
        private async void OpenAlarmExternalCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.AlarmExternalCommand))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AlarmExternalCommand) != null)
                return;

            var content = GetContent(OpenedWindowTypes.AlarmExternalCommand, e.Command);
            if (content == null)
                return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AlarmExternalCommand);
        }

        /// <summary>
        /// Stays empty until MainWindow_Loaded builds the per-operator path; other members that
        /// save or read the layout depend on Loaded having run first.
        /// </summary>
        private string layoutFileName = string.Empty;
    }
}
