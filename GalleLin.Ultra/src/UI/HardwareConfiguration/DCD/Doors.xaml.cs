/*
 * Edits one DCDDoor bound as the DataContext and sends commands to that door. The host fills the
 * Source of the CollectionViewSources and puts a filtered view at index 1 of each composite
 * collection, as AddEmergencyMode_Click does for a nested Doors control. FilterExitDoor,
 * TenantFilter, AntiPassBackFilter and FilterBySite read the current door or site on every
 * evaluation, so DataContext and site changes refresh those views. Dialogs such as reader, relays,
 * events, alarms, emergency mode and schedules work on a copy or a derived block, and results are
 * merged back only when the dialog returns true. Status polling shares timer, statusWindow and
 * commandSendTime, which are reset together whenever polling stops.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using GalleLin.Ultra.UI.Maps;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.UI.Reports;
using GalleLin.Ultra.ViewModels.DCD;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalleLin.ReportCommon;
using System.Threading.Tasks;
using GalleLin.Ultra.Controls;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// Interaction logic for Doors.xaml
    /// </summary>
    public partial class Doors : UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// Resolved from the application service provider in the constructor; supplies the license
        /// check in TenantVisibility and the cached sites, doors, tenants, time periods and card
        /// formats used below.
        /// </summary>
        private readonly GlobalData globalData;
        /// <summary>
        /// One-shot System.Threading.Timer for status polling. GetStatus_Click creates it,
        /// TimerRaised re-arms it after each poll, and it is disposed and nulled on DataContext
        /// change, status window close, or when polling finds no usable door.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Non-modal status window for the current polling session; null means no session is open.
        /// It is created once and reused by later GetStatus clicks.
        /// </summary>
        private DoorStatusWindow statusWindow;
        /// <summary>
        /// Found on Loaded and null before that. AccessHistory_Click and GetStatus_Click return
        /// early while it is null.
        /// </summary>
        private ITreeForm parentWindow;
        /// <summary>
        /// Set to the current time when a status request is sent. It goes back to DateTime.MaxValue
        /// as a sentinel each time polling is torn down.
        /// </summary>
        private DateTime commandSendTime = DateTime.MaxValue;
        /// <summary>
        /// Defaults to false. AntiPassBackMode_Changed reads it to keep the exit-door list
        /// disabled, and DoorAlarmsButton_Click passes it on to the alarms window.
        /// </summary>
        public static readonly DependencyProperty IsEmergencyModeProperty =
            DependencyProperty.Register(nameof(IsEmergencyMode),
                typeof(bool),
                typeof(Doors),
                new PropertyMetadata(false));

        #region Sources

        /// <summary>
        /// This control only creates these view sources; their Source collections are assigned by
        /// the host, except for AntiPassbackModeSource, which the constructor fills.
        /// </summary>
        public CollectionViewSource TimeZoneListSource { get; private set; }
        public CollectionViewSource SitesListSource { get; private set; }
        public CollectionViewSource ExitDoorListSource { get; private set; }
        public CollectionViewSource TenantsListSource { get; private set; }
        public CollectionViewSource AntiPassbackModeSource { get; private set; }

        /// <summary>
        /// Holds every DoorAntiPassbackMode value paired with its description attribute. What the
        /// user sees is narrowed through AntiPassbackModeSource's view by AntiPassBackFilter.
        /// </summary>
        public ObservableCollection<UniversalItem<DoorAntiPassbackMode>> AntiPassbackModeList;
        /// <summary>
        /// Every LockDeviceType except Unknown, each paired with its description for display.
        /// </summary>
        public ObservableCollection<UniversalItem<LockDeviceType>> LockDeviceTypeSource { get; private set; }

        /// <summary>
        /// While true, SelectedSite_Changed returns immediately, so setting the site during a
        /// property copy does not reset anti-passback fields or show time-period warnings.
        /// </summary>
        public bool CopyStarted { get; set; }

        public bool IsEmergencyMode
        {
            get => (bool)GetValue(IsEmergencyModeProperty);
            set => SetValue(IsEmergencyModeProperty, value);
        }
        /// <summary>
        /// Evaluated on every read with no change notification. Outside design mode it collapses
        /// tenant UI unless the license has an enabled Tenants feature; in the designer it is
        /// always Visible.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenants))
                    {
                        return Visibility.Collapsed;
                    }
                }
                return Visibility.Visible;
            }
        }
        #endregion

        public UIInterface UIType => UIInterface.DCD;

        /// <summary>
        /// Single placeholder door with ID 0 and an empty name; 0 is also the ExitDoor value
        /// SelectedSite_Changed writes when it clears the exit door.
        /// </summary>
        public ObservableCollection<DCDDoor> EmptyExitDoor { get; private set; }
        /// <summary>
        /// Single placeholder tenant with ID -1 and an empty name.
        /// </summary>
        public ObservableCollection<Tenant> EmptyTenantSrc { get; private set; }

        public Doors()
        {
            // Must be assigned before anything reads TenantVisibility, which dereferences
            // globalData outside design mode.
            globalData = ((App)App.Current).serviceProvider.GetService<GlobalData>();

            #region Sources

            TimeZoneListSource = new CollectionViewSource();
            SitesListSource = new CollectionViewSource();
            ExitDoorListSource = new CollectionViewSource();
            TenantsListSource = new CollectionViewSource();

            LockDeviceTypeSource = new ObservableCollection<UniversalItem<LockDeviceType>>();

            // Items appear in the order Enum.GetValues returns them; Unknown is left out so it
            // cannot be chosen.
            foreach (var item in Enum.GetValues<LockDeviceType>())
            {
                if (item != LockDeviceType.Unknown)
                {
                    LockDeviceTypeSource.Add(new UniversalItem<LockDeviceType>(item, AttributeHelper.GetDescriptionAttribute(item)));
                }
            }

            AntiPassbackModeList = new ObservableCollection<UniversalItem<DoorAntiPassbackMode>>();

            foreach (var item in Enum.GetValues<DoorAntiPassbackMode>())
            {
                AntiPassbackModeList.Add(new UniversalItem<DoorAntiPassbackMode>(item, AttributeHelper.GetDescriptionAttribute(item)));
            }

            // No filter is set here, so every mode is listed until SelectedSite_Changed installs
            // AntiPassBackFilter.
            AntiPassbackModeSource = new CollectionViewSource { Source = AntiPassbackModeList };

            EmptyExitDoor = new ObservableCollection<DCDDoor>();
            EmptyTenantSrc = new ObservableCollection<Tenant>();

            // ID 0 means "no exit door" and tenant ID -1 means "no tenant" for whatever binds to
            // these one-item lists.
            EmptyExitDoor.Add(new DCDDoor { ID = 0, ControllerID = 0, Name = "" });
            EmptyTenantSrc.Add(new Tenant { ID = -1, Name = "" });

            #endregion Sources

            // Runs after all the sources exist, so XAML bindings to them find non-null objects.
            InitializeComponent();
        }

        /// <summary>
        /// Predicate for the exit-door view. The site comes from SitesListSource, so if its Source
        /// is not an ObservableCollection&lt;DCDSite&gt;, no door passes. Example: the current door
        /// 10 is on a FirstInFirstOut site; door 11 on the same controller with mode Exit passes;
        /// door 12 with mode Entrance, door 10 itself, or any door on a LockDownMode site does not.
        /// </summary>
        public bool FilterExitDoor(object Item)
        {
            var item = Item as DCDDoor;
            var door = DataContext as DCDDoor;

            DCDSite dcdSite = null;

            if (SitesListSource.Source is ObservableCollection<DCDSite> && door != null)
            {
                dcdSite = ((ObservableCollection<DCDSite>)SitesListSource.Source).FirstOrDefault(x => x.ID == door.ControllerID);
            }

            if (item == null || door == null || dcdSite == null)
            {
                return false;
            }

            if (dcdSite.AntiPassbackMode == SiteAntiPassbackMode.LockDownMode)
            {
                return false;
            }

            // Side effect of filtering: any other door in the list with pending edits is rolled
            // back with CancelEdit as the view evaluates it.
            if (item.HasChanges && item.ID != door.ID)
            {
                item.CancelEdit();
            }

            // A candidate must be a different door on the same controller, and its mode must match
            // the site's scheme: Exit for FirstInFirstOut, InterSiteExit for InterSite. Every
            // other site mode yields no candidates.
            return item.ID != door.ID 
                && item.ControllerID == door.ControllerID
                && ((dcdSite.AntiPassbackMode == SiteAntiPassbackMode.FirstInFirstOut && item.AntiPassbackMode == DoorAntiPassbackMode.Exit)
                    || (dcdSite.AntiPassbackMode == SiteAntiPassbackMode.InterSite && item.AntiPassbackMode == DoorAntiPassbackMode.InterSiteExit));
        }

        /// <summary>
        /// Tenant list predicate. The site is looked up in the global cache, not in
        /// SitesListSource. Example: the door's site has TenantID 5, so tenant 5 is hidden and all
        /// others are shown. With no DataContext door or no matching site, nothing is shown.
        /// </summary>
        public bool TenantFilter(object Item)
        {
            var door = DataContext as DCDDoor;
            var item = Item as Tenant;
            var site = globalData.Cache.Get<DCDSite>()?.FirstOrDefault(x => x.ID == door?.ControllerID);

            if (item == null || door == null || site == null)
            {
                return false;
            }

            return item.ID != site.TenantID;
        }

        /// <summary>
        /// The filters read DataContext, so a new door needs every dependent view refreshed.
        /// Polling for the previous door is stopped first, and its status window is closed.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            timer?.Dispose();
            commandSendTime = DateTime.MaxValue;
            timer = null;
            // Closing the window also raises StatusWindow_Closed, which repeats this cleanup; both
            // paths leave timer and statusWindow null.
            statusWindow?.Close();
            statusWindow = null;

            AntiPassbackModeSource.View.Refresh();

            // A count above 1 means the host has added the filtered CollectionContainer at index
            // 1. Before that, there is nothing to refresh.
            if (ExitDoorListCompositeCollection.Count > 1)
            {
                ((ListCollectionView)((CollectionContainer)ExitDoorListCompositeCollection[1]).Collection).Refresh();
            }

            if (TenantListCompositeCollection.Count > 1)
            {
                ((ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection).Refresh();
            }

            // The edit reset is posted at ContextIdle so it runs after pending higher-priority
            // dispatcher work. CancelEdit drops any edit left open on the object, and BeginEdit
            // then starts a new edit session on it.
            if (e.NewValue is BaseHardwareClass)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    var instance = DataContext as BaseHardwareClass;
                    instance?.CancelEdit();
                    instance?.BeginEdit();
                }, DispatcherPriority.ContextIdle);
            }
        }

        private void ControlWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up the hosting tree form once, on load. Report, status and firmware actions go
            // through it.
            parentWindow = this.FindParent<ITreeForm>();
        }

        /// <summary>
        /// Also reached from ControlWindow_Closed with a different sender. The handler is detached
        /// only when a window is tracked, and then the timer and window reference are dropped.
        /// </summary>
        private void StatusWindow_Closed(object sender, EventArgs e)
        {
            if (statusWindow != null)
            {
                statusWindow.Closed -= StatusWindow_Closed;
            }

            timer?.Dispose();
            commandSendTime = DateTime.MaxValue;
            timer = null;
            statusWindow = null;
        }

        /// <summary>
        /// Enforces the site's anti-passback scheme on the door. Example: choosing a NoAntiPassback
        /// or LockDownMode site disables the anti-passback block and forces the door's mode to
        /// NoAntiPassback, ExitDoor to 0 and ExitDoorMinutes to 0. Each assignment is skipped when
        /// the value already matches.
        /// </summary>
        private void SelectedSite_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (CopyStarted)
            {
                return;
            }

            var reader = SiteList.SelectedItem as DCDSite;
            var door = DataContext as DCDDoor;

            if (door == null || reader == null)
            {
                return;
            }

            if (reader.AntiPassbackMode == SiteAntiPassbackMode.NoAntiPassback || reader.AntiPassbackMode == SiteAntiPassbackMode.LockDownMode)
            {
                DoorAntiPassBackBlock.IsEnabled = false;

                if (door.AntiPassbackMode != DoorAntiPassbackMode.NoAntiPassback)
                {
                    door.AntiPassbackMode = DoorAntiPassbackMode.NoAntiPassback;
                }

                if (door.ExitDoor != 0)
                {
                    door.ExitDoor = 0;
                }

                if (door.ExitDoorMinutes != 0)
                {
                    door.ExitDoorMinutes = 0;
                }
            }
            else
            {
                DoorAntiPassBackBlock.IsEnabled = true;
            }

            // Clearing and reassigning the filter makes the mode list re-run AntiPassBackFilter
            // against the newly selected site.
            var view = (ListCollectionView)AntiPassbackModeSource.View;
            view.Filter = null;
            view.Filter = AntiPassBackFilter;

            // The site change can make the door's time-period references invalid, so they are
            // checked and reset here.
            ValidateTimePeriods(door);

            if (TenantListCompositeCollection.Count > 1)
            {
                ((ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection).Refresh();
            }

            // A door whose ID is int.MaxValue is treated as not yet saved. For such a door, the
            // tree's InitNewObject callback is invoked with it after a site change, and
            // TimerRaised stops polling for it.
            if (door.ID == int.MaxValue && parentWindow != null)
            {
                parentWindow
                    ?.RootTreeSelectedItem
                        ?.InitNewObject?.Invoke(door);
            }
        }

        /// <summary>
        /// Decides which door modes the combo box offers, based on the site selected in SiteList
        /// rather than the door's stored ControllerID. With no site, NoAntiPassback or
        /// LockDownMode, only NoAntiPassback is offered. FirstInFirstOut adds Exit, Entrance,
        /// TimedEntrance and TimedExit.
        /// </summary>
        private bool AntiPassBackFilter(object Item)
        {
            var reader = SiteList.SelectedItem as DCDSite;
            var item = (UniversalItem<DoorAntiPassbackMode>)Item;

            if (reader == null || reader.AntiPassbackMode == SiteAntiPassbackMode.LockDownMode || reader.AntiPassbackMode == SiteAntiPassbackMode.NoAntiPassback) 
            { 
                return item.ID == DoorAntiPassbackMode.NoAntiPassback;
            }
            else if (reader.AntiPassbackMode == SiteAntiPassbackMode.FirstInFirstOut)
            {
                return item.ID == DoorAntiPassbackMode.NoAntiPassback 
                                || item.ID == DoorAntiPassbackMode.Exit
                                || item.ID == DoorAntiPassbackMode.Entrance
                                || item.ID == DoorAntiPassbackMode.TimedEntrance
                                || item.ID == DoorAntiPassbackMode.TimedExit;
            }
            else
            {
                // InterSite, and any other site mode, offers InterSiteEntry, InterSiteExit and
                // TimedExit besides NoAntiPassback.
                return item.ID == DoorAntiPassbackMode.NoAntiPassback
                                || item.ID == DoorAntiPassbackMode.InterSiteEntry
                                || item.ID == DoorAntiPassbackMode.InterSiteExit
                                || item.ID == DoorAntiPassbackMode.TimedExit;
            }
        }

        /// <summary>
        /// Checks each time-period reference on the door against the currently loaded periods. A
        /// reference to a period that is missing, or not allowed for the door's tenant, is set to
        /// 0. A single warning then lists every field that was changed.
        /// </summary>
        private void ValidateTimePeriods(DCDDoor door)
        {
            // Returns without doing anything until the host has assigned an
            // ObservableCollection<TimePeriod> as the source.
            var source = TimeZoneListSource?.Source as ObservableCollection<TimePeriod>;

            if (door == null || source == null)
            {
                return;
            }
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            TimePeriod timeZone = source.FirstOrDefault(x => x.ID == door.PinOnlyTimePeriod);

            if (timeZone == null || !FilterBySite(timeZone))
            {
                door.PinOnlyTimePeriod = 0;
                stringBuilder.AppendLine("PIN Only Time Period was changed");
            }

            timeZone = source.FirstOrDefault(x => x.ID == door.CardOnlyTimePeriod);

            if (timeZone == null || !FilterBySite(timeZone))
            {
                door.CardOnlyTimePeriod = 0;
                stringBuilder.AppendLine("Card Only Time Period was changed");
            }

            timeZone = source.FirstOrDefault(x => x.ID == door.FirstRelayActivationTimePeriod);

            if (timeZone == null || !FilterBySite(timeZone))
            {
                door.FirstRelayActivationTimePeriod = 0;
                stringBuilder.AppendLine("First Relay Activation Time Period was changed");
            }

            timeZone = source.FirstOrDefault(x => x.ID == door.SecondRelayActivationTimePeriod);

            if (timeZone == null || !FilterBySite(timeZone))
            {
                door.SecondRelayActivationTimePeriod = 0;
                stringBuilder.AppendLine("Second Relay Activation Time Period was changed");
            }

            // Alarm ignore periods follow the same rule, and the message names each alarm by its
            // Number.
            foreach (var item in door.Alarms)
            {
                timeZone = source.FirstOrDefault(x => x.ID == item.IgnoreTimePeriodID);

                if (timeZone == null || !FilterBySite(timeZone))
                {
                    item.IgnoreTimePeriodID = 0;
                    stringBuilder.AppendFormat("Ignore Time Period for Alarm with Number {0} was changed{1}", item.Number, Environment.NewLine);
                }
            }

            var tmp = stringBuilder.ToString();
            // The warning appears only when at least one reference was reset.
            if (!string.IsNullOrEmpty(tmp))
            {
                ThemedMessageBox.Show("Tenant changed", tmp, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
        }

        /// <summary>
        /// Time-period predicate used here and by every dialog's period lists. A period passes if
        /// its ID is below 1, if its InTenants list contains 0, or if it contains the door's
        /// TenantID. Example: InTenants "3,7,x" parses to [3,7] because unparseable parts are
        /// dropped, so tenant 7 passes and tenant 4 does not.
        /// </summary>
        private bool FilterBySite(object Item)
        {
            var item = Item as TimePeriod;
            var door = DataContext as DCDDoor;

            if (item == null|| door == null)
            {
                return false;
            }

            var tenants = item.InTenants.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(t => Converter.TryParseInt32(t))
                                        .Where(x => x != null)
                                        .Select(x => x.Value)
                                        .ToList();

            return item.ID < 1 || tenants.Contains(0) || tenants.Contains(door.TenantID);
        }

        /// <summary>
        /// Each combo box gets its own CollectionViewSource over the same shared collection, so
        /// sorting, filtering and current item are independent per list.
        /// </summary>
        private void ReaderButton_Click(object sender, RoutedEventArgs e)
        {
            var window = ((App)Application.Current).serviceProvider.GetService<Reader>();

            var dcdTimeZoneListSource = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneListSourceView = (ListCollectionView)dcdTimeZoneListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneListSourceView.Filter = FilterBySite;
            window.PinOnlyTimezoneList.ItemsSource = dcdTimeZoneListSource.View;

            var dcdTimeZoneList2Source = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneList2SourceView = (ListCollectionView)dcdTimeZoneList2Source.View;
            dcdTimeZoneList2SourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneList2SourceView.Filter = FilterBySite;
            window.CardOnlyTimezoneList.ItemsSource = dcdTimeZoneList2Source.View;

            foreach (var item in globalData.Cache.Get<CardFormat>() ?? new ObservableCollection<CardFormat>())
            {
                window.CardFormatSource.Add(item);
            }

            var door = (DCDDoor)DataContext;

            // Copies by index, so the window's SelectedCardFormatSource must already hold at least
            // as many entries as the door has card formats.
            for (int i = 0; i < door.CardFormats.Count; i++)
            {
                window.SelectedCardFormatSource[i].ID = door.CardFormats[i];
            }
            window.DataContext = DCDReaderBlock.GetReaderBlock(door);

            // The door is changed only when the dialog returns true. Cancel leaves it as it was.
            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                ((DCDReaderBlock)window.DataContext).UpdateDoor(door, window.SelectedCardFormatSource);
            }
        }

        /// <summary>
        /// Same pattern as the reader dialog. There are four independently filtered period lists,
        /// and relay settings are written back through DCDRelaysBlock only on OK.
        /// </summary>
        private void DoorRelaysButton_Click(object sender, RoutedEventArgs e)
        {
            DCDDoor door = (DCDDoor)DataContext;

            var window = ((App)Application.Current).serviceProvider.GetService<DoorRelays>();

#region doorRelaysTimeZone

            var dcdTimeZoneListSource = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneListSourceView = (ListCollectionView)dcdTimeZoneListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneListSourceView.Filter = FilterBySite;
            window.FistRelayActiveTimezoneList.ItemsSource = dcdTimeZoneListSource.View;

            var dcdTimeZoneList2Source = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneList2SourceView = (ListCollectionView)dcdTimeZoneList2Source.View;
            dcdTimeZoneList2SourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneList2SourceView.Filter = FilterBySite;
            window.SecondRelayActiveTimezoneList.ItemsSource = dcdTimeZoneList2Source.View;

            var dcdTimeZoneList3Source = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneList3SourceView = (ListCollectionView)dcdTimeZoneList3Source.View;
            dcdTimeZoneList3SourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneList3SourceView.Filter = FilterBySite;
            window.SendRequestToExitTimezoneList.ItemsSource = dcdTimeZoneList3Source.View;

            var dcdTimeZoneList4Source = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneList4SourceView = (ListCollectionView)dcdTimeZoneList4Source.View;
            dcdTimeZoneList4SourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneList4SourceView.Filter = FilterBySite;
            window.ToggleModeTimePeriodList.ItemsSource = dcdTimeZoneList4Source.View;
#endregion

            window.SetAlarms(door);
            window.DataContext = DCDRelaysBlock.GetDCDRelaysBlock(door);
            // Tells the relays window whether the door uses any anti-passback mode.
            window.AntiPassbackUsed = door.AntiPassbackMode != DoorAntiPassbackMode.NoAntiPassback;

            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                ((DCDRelaysBlock)window.DataContext).UpdateDoor(door);
            }
        }

        /// <summary>
        /// The dialog edits a clone, and only SelectedEvents is copied back on OK. PassBackEnabled
        /// is assigned only for doors with a site. It is true unless the selected site is in
        /// LockDownMode.
        /// </summary>
        private void EventsButton_Click(object sender, RoutedEventArgs e)
        {
            var door = (DCDDoor)DataContext;
            var doorCopy = (DCDDoor)door.Clone();

            var window = ((App)Application.Current).serviceProvider.GetService<Events>();

            if (doorCopy.ControllerID > 0)
            {
                window.PassBackEnabled = SiteList.SelectedItem is DCDSite selectedItem && selectedItem.AntiPassbackMode != SiteAntiPassbackMode.LockDownMode;
            }

            window.DataContext = doorCopy;

            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                door.SelectedEvents = doorCopy.SelectedEvents;
            }
        }

        /// <summary>
        /// Opens a fixed door-history report for this door. Example: on any day the range runs from
        /// midnight three days earlier to tomorrow's midnight minus one second, i.e. today
        /// 23:59:59. The long-task indicator is finished on success and in each catch.
        /// </summary>
        private async void AccessHistory_Click(object sender, RoutedEventArgs e)
        {
            if (parentWindow == null)
            {
                return;
            }

            var door = (DCDDoor)DataContext;

            // These keys are the parameter names handed to RunReport together with the report
            // type.
            var parameters = new Dictionary<string, object>
                {
                    { "DateTimeRangeFrom", DateTime.Today.AddDays(-3) },
                    { "DateTimeRangeTo", DateTime.Today.AddDays(1).AddSeconds(-1) },
                    { "DateTimeRangeIsInclusive", false},
                    { "DoorIDs", new int[] { door.ID } },
                    { "DoorNames", door.Name },
                };

            string ReporName = "DCD Door History by date range";

            try
            {
                parentWindow.LongTask.Start(LongTaskEnum.OpenReport);
                await Window.GetWindow(this).RunReport(new ReportType { ID = 42, ReportCategory = (int)ReportCategories.DCD_Reports, Name = ReporName }, parameters);
                parentWindow?.LongTask.Finish(LongTaskEnum.OpenReport);
            }
            catch (NotImplementedException ex)
            {
                parentWindow?.LongTask.Finish(LongTaskEnum.OpenReport);
                ThemedMessageBox.Show("Doors", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information) 
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            catch (NoDataAvailableException)
            {
                parentWindow?.LongTask.Finish(LongTaskEnum.OpenReport);
                ThemedMessageBox.Show("No Data Available", "No data available for report \"" + ReporName + "\"", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning)
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            catch (Exception ex)
            {
                parentWindow?.LongTask.Finish(LongTaskEnum.OpenReport);
                new ErrorModalWindow(ex).ShowDialog();
            }
        }

        private void CommentsEdit_Click(object sender, RoutedEventArgs e)
        {
            var commentHelper = ((App)Application.Current).serviceProvider.GetService<CommentHelper>();
            // The DataContext is passed as IComments, which is null when the bound object does not
            // implement it.
            commentHelper.ShowWindow(Window.GetWindow(this), DataContext as IComments);
        }

        /// <summary>
        /// The guard covers selection changes raised before the named controls are assigned. The
        /// time box is enabled only for TimedExit. The exit-door list is enabled for Entrance,
        /// TimedEntrance and InterSiteEntry, and only when not in emergency mode.
        /// </summary>
        private void AntiPassBackMode_Changed(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            if (AntiPassBackModeTimeBox == null || ExitDoorList == null || comboBox == null || comboBox.SelectedItem == null)
            {
                return;
            }
            var mode = ((UniversalItem<DoorAntiPassbackMode>)comboBox.SelectedItem).ID;

            if (mode == DoorAntiPassbackMode.TimedExit)
            {
                AntiPassBackModeTimeBox.IsEnabled = true;
            }
            else
            {
                AntiPassBackModeTimeBox.IsEnabled = false;
            }

            if ((mode == DoorAntiPassbackMode.Entrance 
                || mode == DoorAntiPassbackMode.TimedEntrance 
                || mode == DoorAntiPassbackMode.InterSiteEntry) 
                && !IsEmergencyMode)
            {
                ExitDoorList.IsEnabled = true;
            }
            else
            {
                ExitDoorList.IsEnabled = false;
            }
        }

        /// <summary>
        /// The alarms dialog edits clones of the door's alarms inside a blank DCDDoor. On OK, the
        /// door's event lists are pruned, its alarms merged, and any emergency-mode alarms synced
        /// to the edited set.
        /// </summary>
        private void DoorAlarmsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = ((App)Application.Current).serviceProvider.GetService<DeviceAlarms>();

            window.IsEmergencyMode = IsEmergencyMode;

            var dcdTimeZoneListSource = new CollectionViewSource { Source = TimeZoneListSource.Source };
            var dcdTimeZoneListSourceView = (ListCollectionView)dcdTimeZoneListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneListSourceView.Filter = FilterBySite;
            window.IgnoreTimezoneList.ItemsSource = dcdTimeZoneListSource.View;

            var door = (DCDDoor)DataContext;
            var doorCopy = new DCDDoor();

            foreach (var alarm in door.Alarms)
            {
                doorCopy.Alarms.Add((DCDDoorAlarm)alarm.Clone());
            }

            foreach (var item in doorCopy.Alarms)
            {
                // An AjarTime below 1 is raised to 1 and committed with EndEdit before the dialog
                // opens.
                if (item.AjarTime < 1)
                {
                    item.AjarTime = 1;
                    item.EndEdit();
                }
            }

            // The copy starts with no emergency mode and with HasChanges cleared, so any later
            // change flag on it comes from the dialog.
            doorCopy.EmergencyMode = null;
            doorCopy.HasChanges = false;
            window.DataContext = doorCopy;

            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                // Holds the IDs of the edited alarm set, meaning the alarms that remain after the
                // dialog.
                int[] oldAlarms = doorCopy.Alarms.Select(t => t.ID).ToArray();

                List<int> Alarms = new List<int>();

                // Alarm events are coded as alarm ID times 100 plus an offset: 0 and 2 always, and
                // 1 and 3 in FourStateInput. Example: two-state alarms {1} give 100 and 102;
                // SelectedEvents "5,300,302,101" becomes "5".
                foreach (var item in oldAlarms)
                {
                    Alarms.Add(item * 100);
                    Alarms.Add(item * 100 + 2);

                    if (door.AlarmMode == DoorAlarmMode.FourStateInput)
                    {
                        Alarms.Add(item * 100 + 1);
                        Alarms.Add(item * 100 + 3);
                    }
                }

                var events = door.SelectedEvents.StringToArrayOfInt().ToList();
                // Event codes from 0 to 99 are not tied to alarms and are kept as they are.
                Alarms.AddRange(events.Where(s => s >= 0 && s < 100));
                var removeData = events.Except(Alarms).ToArray();
                if (removeData.Length != 0)
                {
                    foreach (var item in removeData)
                    {
                        events.Remove(item);
                    }

                    door.SelectedEvents = string.Join(",", events);
                }

                // ActiveForAlarm keeps only IDs of remaining alarms, plus 0. Example: "0,1,4" with
                // alarms {1} becomes "0,1". The list is rewritten unless the only extra entry is a
                // single 0.
                events = door.ActiveForAlarm.StringToArrayOfInt().ToList();
                removeData = events.Except(oldAlarms).ToArray();
                if (removeData.Length != 1 || removeData[0] != 0)
                {
                    foreach (var item in removeData)
                    {
                        if (item != 0)
                        {
                            events.Remove(item);
                        }
                    }

                    door.ActiveForAlarm = string.Join(",", events);
                }

                // Alarms new to the door are added, and existing ones are updated in place by ID.
                foreach (var item in doorCopy.Alarms)
                {
                    var la = door.Alarms.FirstOrDefault(x => x.ID == item.ID);

                    if (la == null)
                    {
                        door.Alarms.Add(item);
                    }
                    else
                    {
                        la.Update(item);
                    }
                }

                // Alarms deleted in the dialog are collected first and then removed, so the
                // collection is not modified while the query enumerates it.
                var alarms = door.Alarms.Where(x => !doorCopy.Alarms.Any(d => d.ID == x.ID)).ToArray();

                foreach (var item in alarms)
                {
                    door.Alarms.Remove(item);
                }

                // Emergency-mode alarms are synced by ID to the edited set. This must run after
                // the merge above, because new entries are cloned from door.Alarms with First,
                // which would throw if an ID were absent.
                if (door.EmergencyMode != null)
                {
                    var alarms2 = door.EmergencyMode.Alarms.Select(x => x.ID);

                    var removeEmergencyModeAlarms = alarms2.Except(oldAlarms).ToArray();

                    for (int i = 0; i < removeEmergencyModeAlarms.Length; i++)
                    {
                        int item =  removeEmergencyModeAlarms[i];
                        door.EmergencyMode.Alarms.Remove(door.EmergencyMode.Alarms.First(x => x.ID == item));
                    }

                    var addEmergencyModeAlarms = oldAlarms.Except(alarms2).ToArray();

                    for (int i = 0; i < addEmergencyModeAlarms.Length; i++)
                    {
                        int item = addEmergencyModeAlarms[i];
                        door.EmergencyMode.Alarms.Add((DCDDoorAlarm)door.Alarms.First(x => x.ID == item).Clone());
                    }
                }
            }
        }

        #region Commands

        private void MomentaryBtn_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.Momentary);
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The shared context menu is placed on this control before it opens.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void OverrideStrike_Click(object sender, RoutedEventArgs e)
        {
            var window = ((App)Application.Current).serviceProvider.GetService<OverrideStrikeRelay>();

            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                // The dialog decides both the command and its hour count. SendDoorCommand attaches
                // hours only to the timed and alarm commands.
                SendDoorCommand(window.Command, window.Hours);
            }
        }

        private void ForgiveAntipassbackMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.ForgiveAntipassback);
        }

        private void FullDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.FullDownload);
        }
         
        #endregion

        /// <summary>
        /// Sends GetStatus and arms the one-shot timer for one second; the period of -1 means it
        /// does not repeat by itself. Repeated clicks restart the countdown and reuse the same
        /// status window.
        /// </summary>
        private void GetStatus_Click(object sender, RoutedEventArgs e)
        {
            if (parentWindow == null)
            {
                return;
            }

            commandSendTime = DateTime.Now;
            SendDoorCommand(HardwareCommands.GetStatus);

            if (timer == null)
            {
                timer = new Timer(TimerRaised);
            }

            timer.Change(1000, -1);

            if (statusWindow == null)
            {
                statusWindow = ((App)Application.Current).serviceProvider.GetService<DoorStatusWindow>();
                statusWindow.Owner = Window.GetWindow(this);
                statusWindow.Icon = Application.Current.MainWindow.Icon;
                statusWindow.Closed += StatusWindow_Closed;
                statusWindow.Show();
            }

            // Shows a waiting state until TimerRaised's finally block clears it.
            statusWindow.DeviceStatusControl.IsWaitingInformation = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the work is posted to the dispatcher, because it reads
        /// DataContext and updates the window.
        /// </summary>
        private void TimerRaised(object? state)
        {
            Dispatcher.BeginInvoke(async () => 
            { 
                await Task.CompletedTask;

                try
                {
                    var door = DataContext as DCDDoor;

                    // Polling stops for good when there is no door, the door is unsaved (ID
                    // int.MaxValue), or the status window is gone. The early return also skips the
                    // re-arm below.
                    if (door == null || door.ID == int.MaxValue || statusWindow == null)
                    {
                        commandSendTime = DateTime.MaxValue;
                        timer?.Dispose();
                        timer = null;
                        return;
                    }

                    try
                    {
                        // The window is cleared before each fetch. Plain statuses are listed, and
                        // a complex status is kept separately, with the last one winning.
                        statusWindow.DeviceStatuses.Clear();
                        statusWindow.ComplexStatus = null;

                        var deviceMaps = ((App)Application.Current).serviceProvider.GetService<IDeviceMaps>();
                        var deviceStatuses = await deviceMaps.Status_Get(door);
                        foreach (var item in deviceStatuses)
                        {
                            if (!item.IsComplexStatus())
                            {
                                statusWindow.DeviceStatuses.Add(item);
                            }
                            else
                            {
                                statusWindow.ComplexStatus = item;
                            }
                        }
                    }
                    catch
                    {
                        
                    }
                    finally
                    {
                        // Runs whether or not the fetch failed, so the waiting indicator never
                        // stays on.
                        statusWindow.DeviceStatusControl.IsWaitingInformation = false;
                    }
                }
                catch
                {

                }

                // Polls every second until a complex status has arrived, then every ten seconds.
                if (statusWindow?.ComplexStatus == null)
                {
                    timer?.Change(1000, -1);
                }
                else
                {
                    timer?.Change(10000, -1);
                }
            }, DispatcherPriority.ContextIdle);
        }

        private async void FirmwareUpgrade_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                DefaultExt = "*.s19",
                Title = "Select firmware to download",
                Filter = "Door Firmware (SingleBoard*.s19)|SingleBoard*.s19|Firmware (*.s19)|*.s19|Dcd Link Firmware (*.hex)|*.hex|All files (*.*)|*.*"
            };

            if (dlg.ShowDialog() == true)
            {
                var door = ((DCDDoor)DataContext);

                // Uploads the chosen file for this door ID only. parentWindow is passed even if
                // Loaded has not run yet.
                await ((App)Application.Current).serviceProvider.GetService<IFirmwareDownloader>()
                                                            .UploadFirmware(parentWindow, door.ID, HardwareType.DCD, ObjectType.DCDDoor, dlg.FileName);
            }
        }

        private async void FirmwareSiteUpgrade_Click(object sender, RoutedEventArgs e)
        {
            var firmwareDownloader = ((App)Application.Current).serviceProvider.GetService<IFirmwareDownloader>();
            var window = ((App)Application.Current).serviceProvider.GetService<FirmwareUpdate>();

            // The dialog lists the cached sites with the door's own site given as a string.
            window.SetItemsSource(globalData.Cache.Get<DCDSite>(), ((DCDDoor)DataContext).ControllerID.ToString());
            window.DlgFilter = "Door Firmware (*.s19)|*.s19|Dcd Link Firmware (*.hex)|*.hex|All files (*.*)|*.*";
            var currentParent = Window.GetWindow(this);
            window.Icon = currentParent.Icon;
            window.Owner = currentParent;

            if (window.ShowDialog() == true)
            {
                // Join compares keys as objects, so a door matches only when a selected item
                // equals its boxed int ControllerID. The result is the IDs of every cached door on
                // the selected sites, evaluated when enumerated.
                var selectedDevices = globalData.Cache.Get<DCDDoor>()
                    .Join(window.SelectedDevices, door => (object)door.ControllerID, site => site, (door, site) => door.ID);
                var treeForm = this.FindParent<ITreeForm>();
                if (treeForm == null)
                {
                    return;
                }
                await firmwareDownloader.UploadFirmwareMultiply(treeForm, selectedDevices, HardwareType.DCD, ObjectType.DCDDoor, window.FirmwareFile);
            }
        }

        /// <summary>
        /// Configures the nested Doors control in the emergency-mode window from the global cache.
        /// Each composite collection is trimmed to its first entry, and the filtered view is then
        /// appended at index 1, where UserControl_DataContextChanged looks for it.
        /// </summary>
        private void AddEmergencyMode_Click(object sender, RoutedEventArgs e)
        {
            var window = ((App)Application.Current).serviceProvider.GetService<DCDDoorEmergencyMode>();

            window.DoorControl.TimeZoneListSource.Source = globalData.Cache.Get<TimePeriod>();
            var dcdTimeZoneListSourceView = (ListCollectionView)window.DoorControl.TimeZoneListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();

            window.DoorControl.SitesListSource.Source = globalData.Cache.Get<DCDSite>();
            dcdTimeZoneListSourceView = (ListCollectionView)window.DoorControl.SitesListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();

            window.DoorControl.ExitDoorListSource.Source = globalData.Cache.Get<DCDDoor>();
            dcdTimeZoneListSourceView = (ListCollectionView)window.DoorControl.ExitDoorListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneListSourceView.Filter = window.DoorControl.FilterExitDoor;

            while (window.DoorControl.ExitDoorListCompositeCollection.Count > 1)
            {
                window.DoorControl.ExitDoorListCompositeCollection.RemoveAt(window.DoorControl.ExitDoorListCompositeCollection.Count - 1);
            }

            window.DoorControl.ExitDoorListCompositeCollection.Add(new CollectionContainer { Collection = dcdTimeZoneListSourceView });

            window.DoorControl.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
            dcdTimeZoneListSourceView = (ListCollectionView)window.DoorControl.TenantsListSource.View;
            dcdTimeZoneListSourceView.CustomSort = new ByNameSorter();
            dcdTimeZoneListSourceView.Filter = window.DoorControl.TenantFilter;

            while (window.DoorControl.TenantListCompositeCollection.Count > 1)
            {
                window.DoorControl.TenantListCompositeCollection.RemoveAt(window.DoorControl.TenantListCompositeCollection.Count - 1);
            }

            window.DoorControl.TenantListCompositeCollection.Add(new CollectionContainer { Collection = dcdTimeZoneListSourceView });

            window.Owner = Window.GetWindow(this);
            window.Icon = Application.Current.MainWindow.Icon;

            var door = (DCDDoor)DataContext;

            // Works on a disposable clone so the real door changes only on OK. A missing emergency
            // mode is created on the clone.
            using (DCDDoor doorCopy = (DCDDoor)door.Clone())
            {
                if (doorCopy.EmergencyMode == null)
                {
                    doorCopy.AddEmergencyMode();
                }

                #region Copy primary properties
                // These door properties are copied over the emergency mode each time the dialog
                // opens, so it starts from the door's current values.
                doorCopy.EmergencyMode.Name = door.Name;
                doorCopy.EmergencyMode.Description = door.Description;
                doorCopy.EmergencyMode.ControllerID = door.ControllerID;
                doorCopy.EmergencyMode.Address = door.Address;
                doorCopy.EmergencyMode.AlarmMode = door.AlarmMode;
                doorCopy.EmergencyMode.SelectedEvents = door.SelectedEvents;
                doorCopy.EmergencyMode.TenantID = door.TenantID;
                doorCopy.EmergencyMode.AltTenantID = door.AltTenantID;
                doorCopy.EmergencyMode.AntiPassbackMode = door.AntiPassbackMode;
                doorCopy.EmergencyMode.ExitDoor = door.ExitDoor;
                #endregion

                // Commits the copied values and opens a new edit session on the emergency mode
                // before it is bound.
                doorCopy.EmergencyMode.EndEdit();
                doorCopy.EmergencyMode.BeginEdit();
                window.DataContext = doorCopy.EmergencyMode;

                if (window.ShowDialog() == true)
                {
                    if (door.EmergencyMode == null)
                    {
                        door.AddEmergencyMode();
                    }

                    // A change inside the emergency mode is also flagged on the parent door.
                    // Update then copies the values across, and RefreshAllBinding refreshes the
                    // door's bindings.
                    if (doorCopy.EmergencyMode.HasChanges == true)
                    {
                        door.HasChanges = true;
                    }

                    door.EmergencyMode.Update(doorCopy.EmergencyMode);
                    door.RefreshAllBinding();
                }
            }
        }
        private void EmergencySchedules_Click(object sender, RoutedEventArgs e)
        {
            var door = (DCDDoor)DataContext;
            var window = ((App)Application.Current).serviceProvider.GetService<DoorsScheduleDisable>();

            // The dialog gets its own list copy. On OK, the door's collection is changed in place:
            // removals first, then additions, each set computed with Except using the schedules'
            // default equality.
            window.DoorSchedules = door.TurnOffSchedules.ToList();

            if (Window.GetWindow(this).ShowChildModal(window) == true)
            {
                var removeData = door.TurnOffSchedules.Except(window.DoorSchedules).ToArray();

                foreach (var item in removeData)
                {
                    door.TurnOffSchedules.Remove(item);
                }

                var addData = window.DoorSchedules.Except(door.TurnOffSchedules).ToArray();

                foreach (var item in addData)
                {
                    door.TurnOffSchedules.Add(item);
                }
            }
        }
        private void RemoveEmergencyMode_Click(object sender, RoutedEventArgs e)
        {
            ((DCDDoor)DataContext).EmergencyMode = null;
        }

        /// <summary>
        /// Pushes the name, address and anti-passback time bindings to their source so validation
        /// runs even on untouched fields. Then the door rules are checked: Entrance and
        /// TimedEntrance need an ExitDoor of 1 or more, and a site is required. A missing card
        /// format shows a message but does not fail validation.
        /// </summary>
        public bool Validate()
        {
            bool ret = true;

            var expr1 = DoorNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            expr1.UpdateSource();

            if (expr1.HasError)
            {
                ret = false;
            }

            var expr2 = AddressBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            expr2.UpdateSource();

            if (expr2.HasError)
            {
                ret = false;
            }

            var expr3 = AntiPassBackModeTimeBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            expr3.UpdateSource();

            if (expr3.HasError)
            {
                ret = false;
            }

            var instance = DataContext as DCDDoor;

            if (instance == null)
            {
                // When the DataContext is not a DCDDoor, the result is true regardless of the
                // binding checks above.
                return true;
            }

            if (instance.AntiPassbackMode == DoorAntiPassbackMode.TimedEntrance || instance.AntiPassbackMode == DoorAntiPassbackMode.Entrance)
            {
                if (instance.ExitDoor < 1)
                {
                    ThemedMessageBox.Show("Door validation", "Exit door required for Entrance or Timed Entrance door.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) 
                        { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                    ret = false;
                }
            }

            if (instance.ControllerID < 1)
            {
                ThemedMessageBox.Show("Door validation", "Site is required field.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) 
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                ret = false;
            }

            if (instance.CardFormats.Count == 0 && instance.ReaderType != ReaderType.None)
            {
                ThemedMessageBox.Show("Door validation", "Warning!" + Environment.NewLine + "No one card format assigned to the door.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) 
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            // On every call, whatever the result, each alarm's TenantID is set to the door's
            // tenant.
            foreach (var item in instance.Alarms)
            {
                item.TenantID = instance.TenantID;
            }

            return ret;
        }

        /// <summary>
        /// Commands without a duration are sent with 0 hours.
        /// </summary>
        private void SendDoorCommand(HardwareCommands command)
        {
            SendDoorCommand(command, 0);
        }

        /// <summary>
        /// The target door ID is read on the UI thread before the send moves to the thread pool.
        /// Timed lock commands and alarm commands both carry Hours under the same parameter key.
        /// The send task is not awaited, so its outcome is not observed here.
        /// </summary>
        private void SendDoorCommand(HardwareCommands command, byte Hours)
        {
            var message = new CommandMessage
            {
                CommandID = command,
                HardwareType = HardwareType.DCD,
                ObjectID = ((DCDDoor)DataContext).ID,
                ObjectType = ObjectType.DCDDoor
            };

            if (command == HardwareCommands.UnlockForTime
                || command == HardwareCommands.LockForTime
                || command == HardwareCommands.NormalForTime)
            {
                message.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.Hours, Hours);
            }

            if (command == HardwareCommands.SilenceAlarm
                || command == HardwareCommands.ClearAlarm
                || command == HardwareCommands.AcknowledgeAlarm)
            {
                message.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.Hours, Hours);
            }


            _ = Task.Run(() => this.SendCommandAsync(message));
        }

        private void ControlWindow_Closed(object sender, RoutedEventArgs e)
        {
            // Closing the hosting window stops status polling through the same cleanup as closing
            // the status window.
            StatusWindow_Closed(sender, e);
        }

        /// <summary>
        /// Key under which the parent form's long-task indicator tracks report opening.
        /// </summary>
        private enum LongTaskEnum
        {
            OpenReport = 0,
        }
    }
}
