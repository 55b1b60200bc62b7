/*
 * Shows a live operations dashboard: incoming events and alarms, device online/offline/unknown
 * counts, event and invalid-user charts, database and disk sizes, component versions, filtered
 * license contents and up to three camera views, plus a button that swaps all of this for tabs of
 * web charts. The constructor connects collection views to the injected event reader helper and
 * builds the license panel. The Loaded handler fetches chart definitions, subscribes to new events
 * and starts a one-shot Timer whose ticks poll device and FENRIVEX state off the UI thread,
 * marshal the results through the Dispatcher, and re-arm the timer every 60 seconds. Switching to
 * the charts view disposes the timer and switching back recreates it. RemoveOnCloseEvent stops the
 * timer, detaches the sources, closes the related status windows and writes chart intervals and
 * camera choices back to the settings; every assignment to the shared timer field is made under
 * lock(this).
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Diagnostics;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;
using IComponentVersion = GalleLin.Ultra.Business.Interfaces.Diagnostics.IComponentVersion;
using GalleLin.Ultra.ViewModels;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using CctvCamera = GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera;
using OptionalFeatures = GalleLin.Common.OptionalFeatures;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBlock = System.Windows.Controls.TextBlock;

namespace GalleLin.Ultra.UI.SystemAdministration.Dashboard
{
    public partial class Dashboard : UserControl, ICacheConsumer, IRemoveOnCloseEvent, ITreeForm, IOpenObject,
        ILongTask, IEditButtons, IEventGridAdditionalInfoVisibleChanged
    {
        #region properties

        /// <summary>
        /// One-shot timer that drives the status poll. It is null while the charts view is shown or
        /// after close, and TimerRaised treats null as the signal not to re-arm.
        /// </summary>
        private Timer timer;

        #endregion

        #region properties

        /// <summary>
        /// View over eventReaderHelper.Events. ShowUpdatesOnly_Checked sets its filter, and
        /// EventReaderHelper_EventReceived scrolls the grid only when this view has rows.
        /// </summary>
        public CollectionViewSource EventsSource { get; private set; }
        public CollectionViewSource AlarmsSource { get; private set; }
        /// <summary>
        /// ParseStatusResult fills this list and updates it in place, keyed by OrderID;
        /// StatusSource shows it sorted by that key.
        /// </summary>
        public ObservableCollection<DashboardDeviceStatus> StatusCollection { get; private set; }
        public CollectionViewSource StatusSource { get; private set; }

        /// <summary>
        /// LoadCommonInfo clears and refills this on the first tick.
        /// </summary>
        public ObservableCollection<DiskFreeSize> DiskFreeSizes { get; private set; }

        /// <summary>
        /// This value only ever grows: TextBlock_SizeChanged raises it to the widest name text
        /// measured, so every row's name column can share one width.
        /// </summary>
        public static readonly DependencyProperty NameColumnMinWidthProperty = DependencyProperty.Register("NameColumnMinWidth", typeof(double), typeof(Dashboard), new PropertyMetadata(default(double)));

        public double NameColumnMinWidth
        {
            get { return (double)GetValue(NameColumnMinWidthProperty); }
            set { SetValue(NameColumnMinWidthProperty, value); }
        }

        /// <summary>
        /// Same grow-only width as NameColumnMinWidth, but for license item names;
        /// LicenseTextBlock_SizeChanged raises it.
        /// </summary>
        public static readonly DependencyProperty LicenseItemNameColumnWidthProperty = DependencyProperty.Register("LicenseItemNameColumnWidth", typeof(double), typeof(Dashboard), new PropertyMetadata(default(double)));
        public double LicenseItemNameColumnWidth
        {
            get { return (double)GetValue(LicenseItemNameColumnWidthProperty); }
            set { SetValue(LicenseItemNameColumnWidthProperty, value); }
        }

        /// <summary>
        /// Interval in minutes for the events chart. The default is 10; the constructor reads it
        /// from settings. A change triggers a chart reload through OnPropertyChanged, and the value
        /// is written back to settings on close.
        /// </summary>
        public static readonly DependencyProperty EventsPerProperty =
            DependencyProperty.Register("EventsPer", typeof(int), typeof(Dashboard),
                new PropertyMetadata(10));
        public int EventsPer
        {
            get { return (int)GetValue(EventsPerProperty); }
            set { SetValue(EventsPerProperty, value); }
        }

        /// <summary>
        /// Interval in minutes for the invalid-user chart. It follows the same load, reload and
        /// save rules as EventsPer.
        /// </summary>
        public static readonly DependencyProperty InvalidUsersPerProperty =
            DependencyProperty.Register("InvalidUsersPer", typeof(int), typeof(Dashboard),
                new PropertyMetadata(10));
        public int InvalidUsersPer
        {
            get { return (int)GetValue(InvalidUsersPerProperty); }
            set { SetValue(InvalidUsersPerProperty, value); }
        }

        /// <summary>
        /// ParseStatusResult overwrites this on every status poll, together with TotalOperators.
        /// </summary>
        public static readonly DependencyProperty ActiveOperatorsProperty =
            DependencyProperty.Register("ActiveOperators", typeof(int), typeof(Dashboard),
                new PropertyMetadata(0));
        public int ActiveOperators
        {
            get { return (int)GetValue(ActiveOperatorsProperty); }
            set { SetValue(ActiveOperatorsProperty, value); }
        }

        public static readonly DependencyProperty TotalOperatorsProperty =
            DependencyProperty.Register("TotalOperators", typeof(int), typeof(Dashboard),
                new PropertyMetadata(0));
        public int TotalOperators
        {
            get { return (int)GetValue(TotalOperatorsProperty); }
            set { SetValue(TotalOperatorsProperty, value); }
        }

        /// <summary>
        /// Display string taken as returned by GetSizes. It stays empty until the first tick's
        /// LoadCommonInfo succeeds.
        /// </summary>
        public static readonly DependencyProperty ConfigurationDbSizeProperty =
                DependencyProperty.Register("ConfigurationDbSize", typeof(string), typeof(Dashboard),
                    new PropertyMetadata(string.Empty));

        public string ConfigurationDbSize
        {
            get { return (string)GetValue(ConfigurationDbSizeProperty); }
            set { SetValue(ConfigurationDbSizeProperty, value); }
        }
        public static readonly DependencyProperty HistoricalLogDbSizeProperty =
            DependencyProperty.Register("HistoricalLogDbSize", typeof(string), typeof(Dashboard),
                new PropertyMetadata(string.Empty));

        public string HistoricalLogDbSize
        {
            get { return (string)GetValue(HistoricalLogDbSizeProperty); }
            set { SetValue(HistoricalLogDbSizeProperty, value); }
        }

        /// <summary>
        /// ID of the camera chosen for the first camera view. It is bound two-way to that view and
        /// starts at 0, which matches the no-camera entry that LoadCameraList appends. It is
        /// restored from settings and saved on close only when CCTV is licensed.
        /// </summary>
        public static readonly DependencyProperty Camera1IDProperty =
            DependencyProperty.Register("Camera1ID", typeof(int), typeof(Dashboard),
                new PropertyMetadata(0, null));

        public int Camera1ID
        {
            get { return (int)GetValue(Camera1IDProperty); }
            set { SetValue(Camera1IDProperty, value); }
        }
        /// <summary>
        /// Second camera view's selection; it follows the same rules as Camera1ID.
        /// </summary>
        public static readonly DependencyProperty Camera2IDProperty =
            DependencyProperty.Register("Camera2ID", typeof(int), typeof(Dashboard),
                new PropertyMetadata(0, null));

        public int Camera2ID
        {
            get { return (int)GetValue(Camera2IDProperty); }
            set { SetValue(Camera2IDProperty, value); }
        }
        /// <summary>
        /// Third camera view's selection; it follows the same rules as Camera1ID.
        /// </summary>
        public static readonly DependencyProperty Camera3IDProperty =
            DependencyProperty.Register("Camera3ID", typeof(int), typeof(Dashboard),
                new PropertyMetadata(0, null));

        public int Camera3ID
        {
            get { return (int)GetValue(Camera3IDProperty); }
            set { SetValue(Camera3IDProperty, value); }
        }

        /// <summary>
        /// Visible only when the license has an enabled FENRIVEX optional feature. TimerRaised
        /// applies the same test before querying the connection.
        /// </summary>
        public Visibility FENRIVEXVisibility
        {
            get
            {
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.FENRIVEX))
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public LongTaskHelper LongTask { get; private set; }

        /// <summary>
        /// TimerRaised sets this to "Connected" or "Disconnected" on the UI thread. It stays empty
        /// until the first poll, and stays empty indefinitely when FENRIVEX is not licensed.
        /// </summary>
        public static readonly DependencyProperty FENRIVEXConnectionStatusProperty =
                DependencyProperty.Register("FENRIVEXConnectionStatus", typeof(string), typeof(Dashboard),
                    new PropertyMetadata(string.Empty));

        public string FENRIVEXConnectionStatus
        {
            get { return (string)GetValue(FENRIVEXConnectionStatusProperty); }
            set { SetValue(FENRIVEXConnectionStatusProperty, value); }
        }

        /// <summary>
        /// LoadCommonInfo fills this from the cached component versions, sorted by ProductName.
        /// </summary>
        public CollectionViewSource VersionSource { get; set; }

        /// <summary>
        /// Fixed at construction from the CCTV hardware license. It decides whether LoadCameraList
        /// and SaveCameraSettings do anything.
        /// </summary>
        public Visibility CCTVVisibility { get; private set; }

        /// <summary>
        /// Heights for the camera rows: Auto and 1* when CCTV is licensed, otherwise both are zero
        /// pixels, which collapses the camera area.
        /// </summary>
        public GridLength CCTVRowAuto { get; private set; }
        public GridLength CCTVRowStart { get; private set; }

        /// <summary>
        /// Three separate views over one shared camera list. Each view keeps its own sort and
        /// current item, so the three selectors do not move each other.
        /// </summary>
        public CollectionViewSource Camera1Source { get; private set; }
        public CollectionViewSource Camera2Source { get; private set; }
        public CollectionViewSource Camera3Source { get; private set; }

        public FrameworkElement FrameworkElement => this;

        /// <summary>
        /// False until the first timer tick. LoadEvents and LoadInvalidUsers return at once while
        /// it is false, so interval values set during construction do not trigger server calls.
        /// </summary>
        bool loaded = false;

        #endregion

        #region ctors

        /// <summary>
        /// Service that supplies chart statistics, device status lists and database/disk sizes.
        /// </summary>
        readonly IDashboard dashboard;
        readonly IUMC fenrivex;
        readonly IComponentVersion componentVersion;
        readonly GlobalData globalData;
        readonly IServiceProvider serviceProvider;
        readonly IEventReaderHelper eventReaderHelper;
        readonly AppSettings settings;


        /// <summary>
        /// Steps run in a fixed order: plain sources and license data first, then the two
        /// intervals, then InitializeComponent. After that, the named XAML elements exist and can
        /// be touched.
        /// </summary>
        public Dashboard(IDashboard dashboard, IUMC fenrivex, IComponentVersion componentVersion,
            GlobalData globalData, IServiceProvider serviceProvider, IEventReaderHelper eventReaderHelper,
            AppSettings settings)
        {
            this.dashboard = dashboard;
            this.fenrivex = fenrivex;
            this.componentVersion = componentVersion;
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
            this.eventReaderHelper = eventReaderHelper;
            this.settings = settings;

            LongTask = new LongTaskHelper();

            // Camera rows are sized once here; a later license change does not resize them.
            CCTVVisibility = globalData.License.IsHardwareEnabled(HardwareType.CCTV) ? Visibility.Visible : Visibility.Collapsed;
            if (CCTVVisibility == Visibility.Visible)
            {
                CCTVRowAuto = GridLength.Auto;
                CCTVRowStart = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                CCTVRowAuto = new GridLength(0, GridUnitType.Pixel);
                CCTVRowStart = new GridLength(0, GridUnitType.Pixel);
            }
            Camera1Source = new CollectionViewSource();
            Camera2Source = new CollectionViewSource();
            Camera3Source = new CollectionViewSource();

            DiskFreeSizes = new ObservableCollection<DiskFreeSize>();
            loaded = false;

            EventsSource = new CollectionViewSource();
            EventsSource.Source = eventReaderHelper.Events;

            AlarmsSource = new CollectionViewSource();
            AlarmsSource.Source = eventReaderHelper.Alarms;

            StatusCollection = new ObservableCollection<DashboardDeviceStatus>();
            StatusSource = new CollectionViewSource();
            StatusSource.Source = StatusCollection;
            // A source that is an ObservableCollection yields a ListCollectionView, so this cast
            // holds. Sorting by OrderID keeps rows in server order even though ParseStatusResult
            // appends new ones at the end.
            var view = (ListCollectionView)StatusSource.View;
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription("OrderID", ListSortDirection.Ascending));
            VersionSource = new CollectionViewSource();

            // The license panel is built from a new LicenseInfo with its own collections, which
            // Update fills from the global license. The lists are then pruned and sorted for
            // display only.
            var licenseInfo = new LicenseInfo();
            licenseInfo.Hardware = new ObservableCollection<HardwareLicense>();
            licenseInfo.OptionalFeatures = new ObservableCollection<OptionalFeatureLicense>();
            licenseInfo.Update(globalData.License);

            // Walks backwards so RemoveAt never shifts an index still to be visited. Hardware with
            // quantity 0 or int.MaxValue, or marked as not implemented, is dropped. For example,
            // quantities [5, 0, int.MaxValue] leave only the row with 5.
            for (int i = licenseInfo.Hardware.Count - 1; i >= 0; i--)
            {
                if (licenseInfo.Hardware[i].Quantity == 0 || licenseInfo.Hardware[i].Quantity == int.MaxValue
                    || AttributeHelper.IsNotImplemented(licenseInfo.Hardware[i].Hardware))
                    licenseInfo.Hardware.RemoveAt(i);
            }

            // Only enabled optional features are listed; if none remain, the header is hidden
            // further down.
            for (int i = licenseInfo.OptionalFeatures.Count - 1; i >= 0; i--)
            {
                if (!licenseInfo.OptionalFeatures[i].IsEnabled)
                    licenseInfo.OptionalFeatures.RemoveAt(i);
            }
            // Both lists are replaced by new collections ordered by their description text. This
            // must happen before the DataContext is assigned below.
            licenseInfo.Hardware = new ObservableCollection<HardwareLicense>(licenseInfo.Hardware.OrderBy(x => x.Hardware.GetDescriptionAttribute()));
            licenseInfo.OptionalFeatures = new ObservableCollection<OptionalFeatureLicense>(licenseInfo.OptionalFeatures.OrderBy(x => x.Feature.GetDescriptionAttribute()));

            // Setting these fires OnPropertyChanged, but the loads return early because loaded is
            // still false.
            EventsPer = settings.DashboardEventsPer;
            InvalidUsersPer = settings.DashboardInvalidUsersPer;

            // Named elements such as OptionalFeaturesHeader and LicenseInformation are usable only
            // after this call.
            InitializeComponent();

            // Hidden, unlike Collapsed, keeps the header's layout space.
            if (licenseInfo.OptionalFeatures.Count == 0)
                OptionalFeaturesHeader.Visibility = Visibility.Hidden;
            LicenseInformation.DataContext = licenseInfo;
            

            // Paired with ClientDisconnected in RemoveOnCloseEvent.
            this.eventReaderHelper.ClientConnected();
        }


        /// <summary>
        /// Keeps the event grid scrolled to its last visible row whenever an event arrives. When
        /// the view is empty, or is not a ListCollectionView, the comparison is false and nothing
        /// scrolls. WindowControl_Loaded also calls this directly.
        /// </summary>
        private void EventReaderHelper_EventReceived(object sender, EventArgs e)
        {
            if ((EventsSource.View as ListCollectionView)?.Count > 0)
                EventLogGrid.View.ScrollIntoView(EventLogGrid.GetRowHandleByVisibleIndex(EventLogGrid.VisibleRowCount - 1));
        }

        #endregion



        /// <summary>
        /// Reloads the chart whose interval property changed. Exceptions are caught here because
        /// this is an async void override, and anything thrown would otherwise escape to the
        /// dispatcher.
        /// </summary>
        protected async override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            try
            {
                if (e.Property == EventsPerProperty)
                    await LoadEvents();
                else if (e.Property == InvalidUsersPerProperty)
                    await LoadInvalidUsers();
            }
            catch { }
        }

        /// <summary>
        /// Each chart load creates its crosshair again, because Plot.Clear removes all plottables.
        /// Both are null before the first load, and the mouse handlers check for that.
        /// </summary>
        ScottPlot.Plottable.Crosshair AllEventCrosshair;
        ScottPlot.Plottable.Crosshair InvalidUserCrosshair;

        /// <summary>
        /// Chart X values are OLE Automation dates. They are converted back and shown as short time
        /// ("t") on the crosshair label.
        /// </summary>
        string CrosshairFormatter(double position)
        {
            var dateTime = DateTime.FromOADate(position);
            return dateTime.ToString("t");
        }

        /// <summary>
        /// Fetches event statistics for the current EventsPer and redraws the chart from scratch
        /// with theme colours and fixed axes. The progress bar is hidden in finally, so it also
        /// disappears when the request or the drawing fails.
        /// </summary>
        async Task LoadEvents()
        {
            if (!loaded)
                return;
            EventsProgressBar.Visibility = Visibility.Visible;
            try
            {
                var values = await dashboard.EventStatistics_Get(EventsPer);

                EventsStatView.Plot.Clear();
                ChangePlotColor(EventsStatView.Plot);
                EventsStatView.Configuration.Zoom = false;
                EventsStatView.Configuration.LockHorizontalAxis = true;
                EventsStatView.Configuration.LockVerticalAxis = true;
                // Each point's X position is midnight of the current UTC day (Today) or of the
                // previous UTC day, plus Minute, shown in local time. For example, Minute 90 with
                // Today true is 01:30 UTC today. The Y value is Load.
                EventsStatView.Plot.AddScatter(values.Select(x =>
                {
                    DateTime d;
                    if (x.Today)
                    {
                        d = DateTime.UtcNow.Date;
                        d = d.AddMinutes(x.Minute);
                        d = d.ToLocalTime();
                        return d.ToOADate();
                    }
                    d = DateTime.UtcNow.AddDays(-1).Date;
                    d = d.AddMinutes(x.Minute);
                    d = d.ToLocalTime();
                    return d.ToOADate();

                }).ToArray(),
                    values.Select(x => (double)x.Load).ToArray());
                // Tells ScottPlot that the X values are OADates, so ticks are shown as times.
                EventsStatView.Plot.XAxis.DateTimeFormat(true);
                EventsStatView.Plot.XAxis.TickLabelFormat("t", true);
                // Intervals above 30 are shown in whole hours by integer division: 60 shows "1 h"
                // and 120 shows "2 h". An interval of 30 or less shows minutes. The total is the
                // sum of all Load values.
                if (EventsPer > 30)
                    EventsStatView.Plot.Title($"Events per {EventsPer / 60} h.\r\nTotal: {values.Sum(x => x.Load).ToString("#0")} events.");
                else
                    EventsStatView.Plot.Title($"Events per {EventsPer} min.\r\nTotal: {values.Sum(x => x.Load).ToString("#0")} events.");
                EventsStatView.Plot.XLabel("Time");
                EventsStatView.Plot.YLabel("Events");
                // Added hidden at the origin; OnMouseEnter shows it and OnMouseMove moves it.
                AllEventCrosshair = EventsStatView.Plot.AddCrosshair(0, 0);
                AllEventCrosshair.VerticalLine.PositionFormatter = CrosshairFormatter;
                AllEventCrosshair.IsVisible = false;
                EventsStatView.Refresh();
            }
            catch (Exception)
            {

            }
            finally { EventsProgressBar.Visibility = Visibility.Collapsed; }
        }

        /// <summary>
        /// Resolves a DevExpress palette brush for the current application theme. The value is a
        /// comma-separated list of keys tried in order, such as "Foreground.Primary,Foreground",
        /// and the first resource found on the main window wins. Returns null when no key matches,
        /// the input is null, or any lookup throws.
        /// </summary>
        object GetBrush(string value)
        {
            try
            {
                var hex = value?.ToString()?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
                Window mainWindow = Application.Current.MainWindow;
                foreach (var hexString in hex)
                {
                    var foundResource = mainWindow.TryFindResource(new DevExpress.Xpf.Utils.Themes.PaletteBrushThemeKeyExtension
                    {
                        ThemeName = ApplicationThemeHelper.ApplicationThemeName, ResourceKey = hexString
                    });
                    if (foundResource != null)
                        return foundResource;
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Applies theme colours to a ScottPlot plot by copying ARGB values from WPF brushes into
        /// System.Drawing colours. If any of the three lookups does not return a SolidColorBrush,
        /// the plot keeps its current style.
        /// </summary>
        void ChangePlotColor(ScottPlot.Plot Plot)
        {
            if (GetBrush("Control.Background") is not SolidColorBrush backgroundBrush)
                return;
            if (GetBrush("Foreground.Primary,Foreground") is not SolidColorBrush foregroundBrush)
                return;
            if (GetBrush("Control.NeutralBackground,Delimiter") is not SolidColorBrush axisBrush)
                return;

            System.Drawing.Color background = System.Drawing.Color.FromArgb(backgroundBrush.Color.A,
                backgroundBrush.Color.R, backgroundBrush.Color.G, backgroundBrush.Color.B);
            System.Drawing.Color foreground = System.Drawing.Color.FromArgb(foregroundBrush.Color.A,
                foregroundBrush.Color.R, foregroundBrush.Color.G, foregroundBrush.Color.B);
            System.Drawing.Color axis = System.Drawing.Color.FromArgb(axisBrush.Color.A,
                axisBrush.Color.R, axisBrush.Color.G, axisBrush.Color.B);
            // The background colour fills both the figure and the data area, the axis colour comes
            // next, and the foreground colour is used for the remaining three style slots.
            Plot.Style(background, background, axis, foreground, foreground, foreground);
        }

        /// <summary>
        /// Same load-and-draw sequence as LoadEvents, but for InvalidUserStatistics_Get with the
        /// InvalidUsersPer interval and its own plot, crosshair and progress bar.
        /// </summary>
        async Task LoadInvalidUsers()
        {
            if (!loaded)
                return;
            InvalidUserProgressBar.Visibility = Visibility.Visible;
            try
            {
                var values = await dashboard.InvalidUserStatistics_Get(InvalidUsersPer);
                InvalidUserStatView.Plot.Clear();
                ChangePlotColor(InvalidUserStatView.Plot);
                InvalidUserStatView.Configuration.Zoom = false;
                InvalidUserStatView.Configuration.LockHorizontalAxis = true;
                InvalidUserStatView.Configuration.LockVerticalAxis = true;
                InvalidUserStatView.Plot.AddScatter(values.Select(x =>
                {
                    DateTime d;
                    if (x.Today)
                    {
                        d = DateTime.UtcNow.Date;
                        d = d.AddMinutes(x.Minute);
                        d = d.ToLocalTime();
                        return d.ToOADate();
                    }
                    d = DateTime.UtcNow.AddDays(-1).Date;
                    d = d.AddMinutes(x.Minute);
                    d = d.ToLocalTime();
                    return d.ToOADate();
                }).ToArray(),
                    values.Select(x => (double)x.Load).ToArray());
                InvalidUserStatView.Plot.XAxis.DateTimeFormat(true);
                InvalidUserStatView.Plot.XAxis.TickLabelFormat("t", true);
                // Uses the same hour/minute title rule as the events chart: intervals above 30
                // minutes are shown in whole hours.
                if (InvalidUsersPer > 30)
                    InvalidUserStatView.Plot.Title($"Invalid Users per {InvalidUsersPer / 60} h.\r\nTotal: {values.Sum(x => x.Load).ToString("#0")} events.");
                else
                    InvalidUserStatView.Plot.Title($"Invalid Users per {InvalidUsersPer} min.\r\nTotal: {values.Sum(x => x.Load).ToString("#0")} events.");
                InvalidUserStatView.Plot.XLabel("Time");
                InvalidUserStatView.Plot.YLabel("Events");
                InvalidUserCrosshair = InvalidUserStatView.Plot.AddCrosshair(0, 0);
                InvalidUserCrosshair.VerticalLine.PositionFormatter = CrosshairFormatter;
                InvalidUserCrosshair.IsVisible = false;
                InvalidUserStatView.Refresh();
            }
            catch (Exception)
            {

            }
            finally { InvalidUserProgressBar.Visibility = Visibility.Collapsed; }
        }

        /// <summary>
        /// Loaded can fire again when the control is re-attached, so event subscription and timer
        /// creation are each guarded against repeating. The data chart list fetched first is what
        /// ContentSwitchButton_Click later reads from the cache to build its tabs.
        /// </summary>
        async void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            var dataCharts = serviceProvider.GetRequiredService<IDataCharts>();
            await DataReceiverHelper.GetServerData(this, this, globalData,
                async () => await dataCharts.GetList(this, this));
            EventGridAdditionalInfoVisibleChanged();
            EventReaderHelper_EventReceived(sender, e);
            // The flag prevents a second subscription when Loaded repeats; WindowControl_Unloaded
            // removes the handler and clears the flag.
            if (!EventSubsribed)
            {
                eventReaderHelper.EventReceived += EventReaderHelper_EventReceived;
                EventSubsribed = true;
            }

            // The null check outside the lock only avoids taking the lock needlessly. The first
            // tick runs after 10 ms, and an Infinite period makes the timer one-shot, so
            // TimerRaised re-arms it itself.
            if (this.timer == null)
                lock (this)
                {
                    this.timer = new Timer(TimerRaised);
                    this.timer.Change(10, Timeout.Infinite);
                }
            // While the dashboard is open, a limit still at its configured value is halved: for
            // example, 1000 becomes 500. ReduceEvents is called right after. RemoveOnCloseEvent
            // puts the configured value back.
            if (eventReaderHelper.MaxVisibleEventsCount == settings.MaxVisibleEventsCount) //nenastavovano nic
                eventReaderHelper.MaxVisibleEventsCount = settings.MaxVisibleEventsCount / 2;
            eventReaderHelper.ReduceEvents();

            // Row height limits come from the first column header found in the event grid. With
            // the fixed-row-height setting, the maximum equals the header height; otherwise it is
            // unlimited. If no header is found, only the maximum is set, to double.MaxValue.
            var hd = LayoutHelper.FindElement(EventLogGrid, n => n is GridColumnHeader);
            var header = hd as GridColumnHeader;
            if (header != null)
                Resources["RowMinHeigh"] = header.ActualHeight;

            if (settings.EventGridFixedRowHeight && header != null)
                Resources["RowMaxHeigh"] = header.ActualHeight;
            else
                Resources["RowMaxHeigh"] = double.MaxValue;
            // The grid's last column is the additional-info column, and its visibility follows the
            // setting.
            EventLogGrid.Columns[EventLogGrid.Columns.Count - 1].Visible = settings.EventGridAdditionalInfoVisible;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It first stops the timer under the lock so a slow poll
        /// cannot overlap the next tick, and it returns at once if the timer has already been
        /// disposed and cleared.
        /// </summary>
        private async void TimerRaised(object state)
        {
            lock (this)
                if (this.timer != null)
                    this.timer.Change(Timeout.Infinite, Timeout.Infinite);
                else return;

            try
            {
                // ConfigureAwait(false) keeps the network wait off the UI thread. Everything that
                // touches dependency properties or StatusCollection is therefore posted back with
                // BeginInvoke.
                var result = await dashboard.DeviceStatus_GetList().ConfigureAwait(false);
                Dispatcher.BeginInvoke(new Action(() => ParseStatusResult(result)));

                // The FENRIVEX connection is queried only when that optional feature is licensed
                // and enabled.
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.FENRIVEX))
                {
                    if (await fenrivex.IsConnected().ConfigureAwait(false))
                        Dispatcher.BeginInvoke(new Action(() => FENRIVEXConnectionStatus = "Connected"));
                    else
                        Dispatcher.BeginInvoke(new Action(() => FENRIVEXConnectionStatus = "Disconnected"));
                }
            }
            catch { }

            // Only the first tick after construction loads the charts, sizes, versions and
            // cameras; later ticks, including those after returning from the charts view, refresh
            // only device status and FENRIVEX state. This flag is set even if the status call above
            // failed.
            if (!loaded) //pri prvej iteracii nacitam aj eventy
            {
                loaded = true;
                // The first-load work runs through the Dispatcher because these methods touch plot
                // controls, grids and XAML children that belong to the UI thread.
                await Dispatcher.InvokeAsync(async () =>
                {
                    try
                    {
                        await Task.WhenAll(new Task[] { LoadEvents(), LoadInvalidUsers(), LoadCommonInfo(), LoadCameraList() });
                    }
                    catch { }
                });
            }

            // Re-arms the poll for another single tick in 60 seconds, unless the timer was stopped
            // and cleared while this tick was running.
            lock (this)
                if (this.timer != null)
                    this.timer.Change(60000, Timeout.Infinite);
        }
            



        /// <summary>
        /// Merges a status poll into StatusCollection by OrderID. A matching row gets its Online,
        /// Offline and Unknown counts updated in place, and an unknown OrderID is appended. Rows
        /// missing from the result stay as they were; with duplicate OrderIDs, the first match is
        /// updated. Operator counts are overwritten.
        /// </summary>
        private void ParseStatusResult(DashboardDevicesStatusInfo result)
        {
            foreach (var item in result.Statuses)
            {
                var foundItem = StatusCollection.FirstOrDefault(x => x.OrderID == item.OrderID);
                if (foundItem != null)
                {
                    foundItem.Online = item.Online;
                    foundItem.Offline = item.Offline;
                    foundItem.Unknown = item.Unknown;
                }
                else
                    StatusCollection.Add(item);
            }
            ActiveOperators = result.ActiveOperators;
            TotalOperators = result.TotalOperators;
        }



        /// <summary>
        /// Runs only on the first tick, so the three camera views are created once per dashboard
        /// instance, and only when CCTV is licensed. If the camera request fails, an empty list is
        /// used, so the views still appear with only the no-camera entry.
        /// </summary>
        async Task LoadCameraList()
        {
            if (CCTVVisibility != Visibility.Visible)
                return;

            ObservableCollection<CctvCamera> cameras;
            try
            {
                var srv = serviceProvider.GetService<ICctvCameras>();
                cameras = await srv.GetList(this);
            }
            catch
            {
                cameras = new ObservableCollection<CctvCamera>();
            }
            // The appended entry with ID 0 and NoCCTV lets a view show no camera, and it matches
            // the default CameraNID value of 0.
            cameras.Add(new CctvCamera { ID = 0, CCTVType = CCTVType.NoCCTV, Name = string.Empty });

            // All three sources share one collection but get separate views, each with its own
            // ByNameSorter.
            Camera1Source.Source = cameras;
            ((ListCollectionView)Camera1Source.View).CustomSort = new ByNameSorter();

            Camera2Source.Source = cameras;
            ((ListCollectionView)Camera2Source.View).CustomSort = new ByNameSorter();

            Camera3Source.Source = cameras;
            ((ListCollectionView)Camera3Source.View).CustomSort = new ByNameSorter();


            // Each camera view is resolved from the container, placed in row 4 of its column grid,
            // and bound by ElementName "WindowControl" to this control's source and ID properties.
            // The ID is assigned from settings after the bindings exist, so the two-way binding
            // pushes it into the view before CameraChanged runs.
            var cam1 = serviceProvider.GetService<DashboardCamera>();
            Grid.SetRow(cam1, 4);
            GridColumn1.Children.Add(cam1);
            cam1.SetBinding(DashboardCamera.CameraSourceProperty, new Binding("Camera1Source") { ElementName = "WindowControl" });
            cam1.SetBinding(DashboardCamera.CameraIDProperty, new Binding("Camera1ID") { ElementName = "WindowControl", Mode = BindingMode.TwoWay });
            
            Camera1ID = settings.DashboardCamera1ID;
            cam1.CameraChanged();


            var cam2 = serviceProvider.GetService<DashboardCamera>();
            Grid.SetRow(cam2, 4);
            GridColumn2.Children.Add(cam2);
            cam2.SetBinding(DashboardCamera.CameraIDProperty, new Binding("Camera2ID") { ElementName = "WindowControl", Mode = BindingMode.TwoWay });
            cam2.SetBinding(DashboardCamera.CameraSourceProperty, new Binding("Camera2Source") { ElementName = "WindowControl" });
           
            Camera2ID = settings.DashboardCamera2ID;
            cam2.CameraChanged();

            var cam3 = serviceProvider.GetService<DashboardCamera>();
            Grid.SetRow(cam3, 4);
            GridColumn3.Children.Add(cam3);
            cam3.SetBinding(DashboardCamera.CameraIDProperty, new Binding("Camera3ID") { ElementName = "WindowControl", Mode = BindingMode.TwoWay });
            cam3.SetBinding(DashboardCamera.CameraSourceProperty, new Binding("Camera3Source") { ElementName = "WindowControl" });
            
            Camera3ID = settings.DashboardCamera3ID;
            cam3.CameraChanged();
        }





        /// <summary>
        /// Loads disk free sizes and database sizes, then the component version list. The list is
        /// fetched through DataReceiverHelper only when it is not already cached. If it is still
        /// missing afterwards, VersionSource is left unset. When it is already cached, AddToCache
        /// is called with this control, which is an ICacheConsumer. Any failure leaves whatever had
        /// been filled so far.
        /// </summary>
        async Task LoadCommonInfo()
        {
            try
            {
                var result = await dashboard.GetSizes();
                DiskFreeSizes.Clear();
                foreach (var item in result.DiskFreeSizes)
                {
                    DiskFreeSizes.Add(item);
                }
                ConfigurationDbSize = result.DatabaseSize;
                // The property name HisroricalLogSize is used as the model defines it.
                HistoricalLogDbSize = result.HisroricalLogSize;
                if (globalData.Cache.Get<ComponentVersion>() is null)
                {
                    await DataReceiverHelper.GetServerData<ComponentVersion>(this, this, globalData,
                        () => componentVersion.GetList(this));
                    if (globalData.Cache.Get<ComponentVersion>() is null)
                        return;
                }
                else
                {
                    globalData.Cache.AddToCache<ComponentVersion>(this);
                }
                VersionSource.Source = globalData.Cache.Get<ComponentVersion>();
                var view = (ListCollectionView)VersionSource.View;
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription("ProductName", ListSortDirection.Ascending));
            }
            catch { }
        }

        /// <summary>
        /// Teardown, in order: disconnect from the event reader, stop and dispose the timer under
        /// the lock, detach the event and alarm sources, and close any status windows opened from
        /// this dashboard. Then the halved event limit is restored, and the chart intervals and
        /// camera selections are written to settings.
        /// </summary>
        public void RemoveOnCloseEvent()
        {
            eventReaderHelper.ClientDisconnected();
            if (this.timer != null)
                lock (this)
                {
                    this.timer.Change(Timeout.Infinite, Timeout.Infinite);
                    this.timer.Dispose();
                    this.timer = null;
                }
            EventsSource.Source = null;
            AlarmsSource.Source = null;


            // When the main window is not an IMainWindow, everything after this point is skipped,
            // including the limit restore and settings writes.
            if (!(Application.Current.MainWindow is IMainWindow main))
                return;
            // The three status windows opened by Cell_OnClick are found by name, which is the
            // OpenedWindowTypes value as a string, and closed if present.
            var dw = DockLayoutManagerExtension.GetItems(main.DockManager).FirstOrDefault(
                x => x.Name == OpenedWindowTypes.DashboardControllers.ToString());
            if (dw is not null)
                main.DockManager.DockController.Close(dw);

            dw = DockLayoutManagerExtension.GetItems(main.DockManager).FirstOrDefault(x => x.Name == OpenedWindowTypes.DashboardDoors.ToString());
            if (dw is not null)
                main.DockManager.DockController.Close(dw);

            dw = DockLayoutManagerExtension.GetItems(main.DockManager).FirstOrDefault(x => x.Name == OpenedWindowTypes.DashboardElevators.ToString());
            if (dw is not null)
                main.DockManager.DockController.Close(dw);

            if (eventReaderHelper.MaxVisibleEventsCount != settings.MaxVisibleEventsCount) //maximalny pocet eventov sa vratil na default
                eventReaderHelper.MaxVisibleEventsCount = settings.MaxVisibleEventsCount;

            // These intervals are only assigned to the settings object here; settings.Save is
            // called only inside SaveCameraSettings.
            settings.DashboardEventsPer = EventsPer;
            settings.DashboardInvalidUsersPer = InvalidUsersPer;

            SaveCameraSettings();                
        }
        /// <summary>
        /// Writes the three camera IDs and saves the settings only when CCTV is licensed; an
        /// exception from Save is caught and ignored.
        /// </summary>
        void SaveCameraSettings()
        {
            if (CCTVVisibility == Visibility.Visible)
            {
                settings.DashboardCamera1ID = Camera1ID;
                settings.DashboardCamera2ID = Camera2ID;
                settings.DashboardCamera3ID = Camera3ID;
                try
                {
                    settings.Save();
                }
                catch { }
            }
        }

        /// <summary>
        /// Handles a click on a status grid cell. The cell's visible column decides the action.
        /// Column 0 opens the object module for the row's device type. Columns 1 to 3 open a
        /// floating status list filtered to Offline, Online or Unknown. Columns 4 and 5 open the
        /// controller module, or a cards statistics window for doors and elevators. Rows for any
        /// other device type are ignored.
        /// </summary>
        private async void Cell_OnClick(object sender, MouseButtonEventArgs e)
        {
            // Maps a device category to an ObjectType for the first licensed hardware family,
            // checked in this fixed order: CardReader, OSS, Astra512, FV, PAM, SKD. A category the
            // family does not support returns without opening anything; for example,
            // ElevatorController under OSS. With none of these families licensed, the type stays
            // NoObject and is still passed on.
            Action<GlobalHardwareType> openNewModule = (hwType) =>
            {
                var type = ObjectType.NoObject;
                if (globalData.License.IsHardwareEnabled(HardwareType.CardReader))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.Controller;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.ReaderDoor;
                            break;
                        case GlobalHardwareType.ElevatorController:
                            type = ObjectType.ReaderElevator;
                            break;
                        default:
                            return;
                    }
                }
                else if (globalData.License.IsHardwareEnabled(HardwareType.OSS))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.OSSController;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.OSSReaderDoor;
                            break;
                        default:
                            return;
                    }
                }
                else if (globalData.License.IsHardwareEnabled(HardwareType.Astra512))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.Astra512Controller;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.Astra512ReaderDoor;
                            break;
                        default:
                            return;

                    }
                }
                else if (globalData.License.IsHardwareEnabled(HardwareType.FV))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.FVController;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.FVReaderDoor;
                            break;
                        case GlobalHardwareType.ElevatorController:
                            type = ObjectType.FVReaderElevator;
                            break;
                        default:
                            return;
                    }
                }
                else if (globalData.License.IsHardwareEnabled(HardwareType.PAM))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.PamController;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.PamDoorController;
                            break;
                        default:
                            return;
                    }
                }
                else if (globalData.License.IsHardwareEnabled(HardwareType.SKD))
                {
                    switch (hwType)
                    {
                        case GlobalHardwareType.Controllers:
                            type = ObjectType.SkdController;
                            break;
                        case GlobalHardwareType.DoorController:
                            type = ObjectType.SkdLock;
                            break;
                        default:
                            return;
                    }
                }
                
                // Posted at ContextIdle so the module opens after the click has finished
                // processing.
                Dispatcher.InvokeAsync(() => ((IMainWindow)Application.Current.MainWindow).OpenContextWindow(type), DispatcherPriority.ContextIdle);
            };

            if (!(sender is TextBlock item))
                return;
            var editor = (GridCellData)item.DataContext;
            var colum = editor.VisibleIndex;
            var row = (DashboardDeviceStatus)editor.Row;
            var hardwareType = row.DeviceType;

            OpenedWindowTypes controllerWindow;

            switch (hardwareType)
            {
                case GlobalHardwareType.Controllers:
                    controllerWindow = OpenedWindowTypes.DashboardControllers;
                    break;
                case GlobalHardwareType.DoorController:
                    controllerWindow = OpenedWindowTypes.DashboardDoors;
                    break;
                case GlobalHardwareType.ElevatorController:
                    controllerWindow = OpenedWindowTypes.DashboardElevators;
                    break;
                default:
                    return;
            }


            // Worked case: clicking column 2 of the DoorController row opens the DashboardDoors
            // window filtered to Online devices.
            if (colum > 0)
            {
                OnlineStatus onlineStatus = OnlineStatus.Offline;
                switch (colum)
                {
                    case 1:
                        onlineStatus = OnlineStatus.Offline;
                        break;
                    case 2:
                        onlineStatus = OnlineStatus.Online;
                        break;
                    case 3:
                        onlineStatus = OnlineStatus.Unknown;
                        break;
                    case 4:
                    case 5:
                        //otvaranie zariadeni
                        if (controllerWindow == OpenedWindowTypes.DashboardControllers)
                            openNewModule(GlobalHardwareType.Controllers);
                        else
                            await ShowHardwareDatabaseCards(controllerWindow);
                        return;
                    default:
                        return;
                }
                var mainWin = Application.Current.MainWindow as IMainWindow;
                if (mainWin is null)
                    return;

                // An already open window of this type is reused. Otherwise a new
                // DashboardDeviceStatusWin is created from the application's service provider and
                // shown with the Reports icon.
                var layout = mainWin.FindLayout(controllerWindow);
                if (layout is null)
                {
                    var win = ((App)Application.Current).serviceProvider.GetService<DashboardDeviceStatusWin>();
                    layout = await mainWin.ShowLayoutDocument(win, controllerWindow,
                        new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/small/Reports.png")));
                }
                if (layout is null)
                    return;

                // A layout holding any other content is closed rather than used.
                var inst = layout.Content as DashboardDeviceStatusWin;
                if (inst is null)
                {

                    mainWin.DockManager.DockController.Close(layout);
                    return;
                }

                // A docked window is floated at 640 by 300 before its data is loaded.
                if (!layout.IsFloating)
                {
                    layout.FloatSize = new Size(640, 300);
                    mainWin.DockManager.DockController.Float(layout);
                }


                await inst.LoadData(hardwareType, onlineStatus);
                // Activation is posted at ContextIdle so it runs after loading and layout updates.
                await Dispatcher.BeginInvoke(new Action(() => { layout.IsActive = true; }), DispatcherPriority.ContextIdle);
            }
            else
            {
                openNewModule(hardwareType);
            }
        }

        /// <summary>
        /// Opens or reuses the cards statistics window for doors or elevators. DashboardElevators
        /// maps to ElevatorController, and any other window type maps to DoorController. A newly
        /// created window is floated at 640 by 300; a layout with unexpected content is closed and
        /// the method returns.
        /// </summary>
        async Task ShowHardwareDatabaseCards(OpenedWindowTypes windowType)
        {
            var mainWin = Application.Current.MainWindow as IMainWindow;
            if (mainWin is null)
                return;

            GlobalHardwareType type = GlobalHardwareType.DoorController;
            if (windowType == OpenedWindowTypes.DashboardElevators)
                type = GlobalHardwareType.ElevatorController;

            var layout = mainWin.FindLayout(windowType);
            var inst = layout?.Content as DashboardDeviceStatusWin;
            if (layout is null || inst is null)
            {
                var win = ((App)Application.Current).serviceProvider.GetService<DashboardDeviceStatusWin>();
                layout = await mainWin.ShowLayoutDocument(win, windowType,
                    new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/small/Reports.png")));
                inst = layout?.Content as DashboardDeviceStatusWin;
                if (layout is null)
                    return;
                if (inst is null)
                {
                    mainWin.DockManager.DockController.Close(layout);
                    return;
                }

                if (!layout.IsFloating)
                {
                    layout.FloatSize = new Size(640, 300);
                    mainWin.DockManager.DockController.Float(layout);
                }
            }

            // By this point a non-null inst is guaranteed: an existing layout passed the check
            // above, and a new one returned early otherwise.
            if (inst is not null)
                await inst.LoadDataCardsStatistics(type);

            await Dispatcher.BeginInvoke(new Action(() => { layout.IsActive = true; }), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Called for each name text block as it is measured, so the shared width ends at the
        /// widest one.
        /// </summary>
        private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width > NameColumnMinWidth)
                NameColumnMinWidth = e.NewSize.Width;
        }

        private void LicenseTextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width > LicenseItemNameColumnWidth)
                LicenseItemNameColumnWidth = e.NewSize.Width;
        }


        /// <summary>
        /// Reads IsChecked rather than relying on which event fired, so the same handler can serve
        /// both checking and unchecking. Clearing the filter shows all events again.
        /// </summary>
        private void ShowUpdatesOnly_Checked(object sender, RoutedEventArgs e)
        {
            var view = (ListCollectionView)EventsSource.View;
            if (ShowUpdatesOnly.IsChecked.GetValueOrDefault())
                view.Filter = ShowUpdatesOnlyFilter;
            else
                view.Filter = null;
        }

        /// <summary>
        /// Items that are not EventMessage objects always pass. EventMessage items pass only when
        /// their category is a download status.
        /// </summary>
        private bool ShowUpdatesOnlyFilter(object obj)
        {
            if (!(obj is EventMessage message))
                return true;
            return message.EventCategoryID.IsDownloadStatus();
        }


        /// <summary>
        /// Moves the matching crosshair to the mouse position in plot coordinates and redraws. Any
        /// plot other than EventsStatView uses the invalid-user crosshair, and a chart that has not
        /// loaded yet has no crosshair, so nothing happens.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            ScottPlot.WpfPlot? plot = sender as ScottPlot.WpfPlot;
            if (plot is null)
                return;

            ScottPlot.Plottable.Crosshair? crosshair = null;

            if (plot == EventsStatView)
                crosshair = AllEventCrosshair;
            else 
                crosshair = InvalidUserCrosshair;

            if (crosshair is null)
                return;

            var coordinates = plot.GetMouseCoordinates();

            crosshair.X = coordinates.x;
            crosshair.Y = coordinates.y;

            plot.Refresh();
        }

        /// <summary>
        /// Shows the crosshair without redrawing; the next mouse move calls Refresh.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            ScottPlot.WpfPlot? plot = sender as ScottPlot.WpfPlot;
            if (plot is null)
                return;

            ScottPlot.Plottable.Crosshair? crosshair = null;
            if (plot == EventsStatView)
                crosshair = AllEventCrosshair;
            else
                crosshair = InvalidUserCrosshair;

            if (crosshair is null)
                return;

            crosshair.IsVisible = true;
        }

        /// <summary>
        /// Hides the crosshair and redraws so it disappears at once.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ScottPlot.WpfPlot? plot = sender as ScottPlot.WpfPlot;
            if (plot is null)
                return;

            ScottPlot.Plottable.Crosshair? crosshair = null;
            if (plot == EventsStatView)
                crosshair = AllEventCrosshair;
            else
                crosshair = InvalidUserCrosshair;

            if (crosshair is null)
                return;

            crosshair.IsVisible = false;
            plot.Refresh();
        }

        /// <summary>
        /// The clicked button's DataContext must be the alarm row. Its alarm and camera IDs, the
        /// event time converted to UTC, and the clip ID are handed to the main window's historical
        /// video player.
        /// </summary>
        private async void AlarmVideoButton_Click(object sender, RoutedEventArgs e)
        {
            AlarmMessage message = (AlarmMessage)((Button)sender).DataContext;
            await ((IMainWindow)Application.Current.MainWindow).ShowHistoricalVideo(message.AlarmID, message.CameraID, message.EventDate.UtcDateTime, message.MellaTorClipID);
        }

        #region ITreeForm

        /// <summary>
        /// The dashboard implements ITreeForm without a tree or list. Every member here throws
        /// NotSupportedException, except SizeChanged and ActualHeight, which forward to the
        /// UserControl.
        /// </summary>
        public bool ItemsSortedSourceSorceCompletelySet { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public CollectionViewSource ItemsSortedSource => throw new NotSupportedException();

        public Button CancelButtonControl => throw new NotSupportedException();

        public StackPanel BottomButtonsStackPanel => throw new NotSupportedException();

        public ListBox DevicesList => throw new NotSupportedException();

        public TreeFormElement RootTreeSelectedItem { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ScrollViewer ContentHolder => throw new NotSupportedException();

        public ListBox RootTreeFormListControl => throw new NotSupportedException();

        public DevExpress.Xpf.Editors.TextEdit QuickFilterTextBoxControl => throw new NotSupportedException();

        public bool CheckHasChangesBeforSave { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public BusyIndicator BusyIndicator => throw new NotSupportedException();

        public OpenedWindowTypes WindowType { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ComboBox ControllersListComboBoxControl => throw new NotSupportedException();

        /// <summary>
        /// Forwards the interface event to the control's own SizeChanged event.
        /// </summary>
        event SizeChangedEventHandler ITreeForm.SizeChanged
        {
            add
            {
                base.SizeChanged += value;
            }

            remove
            {
                base.SizeChanged -= value;
            }
        }

        double ITreeForm.ActualHeight => base.ActualHeight;

        public Button SaveButtonControl => throw new NotSupportedException();

        public Button DeleteButtonControl => throw new NotSupportedException();

        public Button NewButtonControl => throw new NotSupportedException();

        public Button CopyButtonControl => throw new NotSupportedException();

        public void RefreshItemSorting()
        {
            throw new NotSupportedException();
        }

        public void ItemsListRefresh()
        {
            throw new NotSupportedException();
        }

        public Task SetFilterBySource<T>(ObservableCollection<T> source) where T : class
        {
            throw new NotSupportedException();
        }

        public void ShowHideButtons(IUIType uiType)
        {
            throw new NotSupportedException();
        }

        public void DeleteButtonEnabler(bool IsEnabled)
        {
            throw new NotSupportedException();
        }

        public TreeFormState SaveAndSetFormState(Visibility visibility)
        {
            throw new NotSupportedException();
        }

        public void RestoreFormState(TreeFormState formState)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Returns a completed task with false and does no other work.
        /// </summary>
        public Task<bool> OnClousing()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Opening objects in the dashboard is not supported.
        /// </summary>
        public Task OpenObject(ObjectToOpen openObject)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Toggles between the statistics layout and the web chart tabs. Leaving statistics stops
        /// and disposes the timer, so no polling runs while charts are shown. The tabs are built
        /// once, from the DataChart list cached during WindowControl_Loaded. Returning recreates
        /// the timer with a 10 ms first tick. The button text always names the view it will switch
        /// to.
        /// </summary>
        private void ContentSwitchButton_Click(object sender, RoutedEventArgs e)
        {
            if (StatisticsView.Visibility == Visibility.Visible)
            {
                lock (this)
                    if (timer != null)
                    {
                        timer.Change(Timeout.Infinite, Timeout.Infinite);
                        timer.Dispose();
                        timer = null;
                    }

                StatisticsView.Visibility = Visibility.Collapsed;
                ChartsViewTabs.Visibility = Visibility.Visible;
                if (ChartsViewTabs.Items.Count == 0)
                {
                    // A missing cache entry yields no tabs. Each tab header uses TabTitle, or
                    // falls back to Name when TabTitle is empty, and hosts a ChartView pointed at
                    // the chart's URL.
                    foreach (var element in globalData.Cache.Get<DataChart>() ?? new ObservableCollection<DataChart>())
                    {
                        TabItem item = new TabItem();
                        item.Header = string.IsNullOrEmpty(element.TabTitle) ? element.Name : element.TabTitle;
                        var chart = new ChartView();
                        chart.PageUrl = new Uri(element.Url);
                        item.Content = chart;
                        ChartsViewTabs.Items.Add(item);
                    }
                }
                ContentSwitchButton.Content = "Statistics";
            }
            else
            {
                StatisticsView.Visibility = Visibility.Visible;
                ChartsViewTabs.Visibility = Visibility.Collapsed;
                lock (this)
                    if (this.timer == null)
                    {
                        this.timer = new Timer(TimerRaised);
                        this.timer.Change(10, Timeout.Infinite);
                    }
                ContentSwitchButton.Content = "Charts";
            }
        }
        enum LongTaskType
        {
            LoadDataCharts,
        }
        #region IEventGridAdditionalInfoVisibleChanged
        /// <summary>
        /// Interface callback, also run once from WindowControl_Loaded; it keeps the grid's last
        /// column in step with the setting.
        /// </summary>
        public void EventGridAdditionalInfoVisibleChanged()
        {
            EventLogGrid.Columns[EventLogGrid.Columns.Count - 1].Visible = settings.EventGridAdditionalInfoVisible;

        }
        #endregion

        /// <summary>
        /// Undoes the event subscription made in WindowControl_Loaded and clears the flag, so the
        /// next Loaded subscribes again.
        /// </summary>
        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (EventSubsribed)
                eventReaderHelper.EventReceived -= EventReaderHelper_EventReceived;
            EventSubsribed = false;
        }

        /// <summary>
        /// Intentionally empty: the dashboard has no root or device lists to show or hide.
        /// </summary>
        public void ChangeListControlVisibility(Visibility? RootListVisibility = null, Visibility? DeviceListVisibility = null)
        {
        }

        #region CloseButton

        /// <summary>
        /// Closes the dock panel named after OpenedWindowTypes.Dashboard. It does nothing if there
        /// is no main window or no such panel.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var mw = this.GetMainWindow();
            if (mw is null)
                return;
            var item = mw.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.Dashboard.ToString());
            if (item is null)
                return;
            mw.DockManager.DockController.Close(item);
        }


        #endregion

        /// <summary>
        /// True while EventReaderHelper_EventReceived is attached to
        /// eventReaderHelper.EventReceived.
        /// </summary>
        private bool EventSubsribed = false;

    }
}
