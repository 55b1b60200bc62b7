/*
 * Hosts the event log grid and the alarms grid, both fed by collections on the injected event
 * reader helper; events pass through a filter predicate built from the current filter settings.
 * The filter dialog edits a clone of those settings and hands them back through SetEventFilter,
 * which rebuilds the allowed object types and refreshes the view. Loaded subscribes once to
 * new-event notifications that scroll the log to its last row, and Unloaded unsubscribes. The
 * constructor registers the view as a client of the helper, and RemoveOnCloseEvent deregisters it.
 * The split methods switch between showing both grids and showing only one, and store the choice
 * in the app settings.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.ViewModels;
using UserControl = System.Windows.Controls.UserControl;
using Visibility = System.Windows.Visibility;

namespace GalleLin.Ultra.UI.EventMonitor;

public partial class EventMonitor : UserControl, ITreeForm, IRemoveOnCloseEvent, IOpenObject, ILongTask, IEditButtons, ICacheConsumer, IEventGridAdditionalInfoVisibleChanged
{
    public CollectionViewSource EventsSource { get; private set; }

    public CollectionViewSource AlarmsSource { get; private set; }

    public FrameworkElement FrameworkElement
    {
        get
        {
            return this;
        }
    }

    private readonly IEventReaderHelper eventReaderHelper;

    private readonly GlobalData globalData;

    private readonly IEventMonitorContentMenuBuilder eventMonitorContentMenuBuilder;

    /// <summary>
    /// Live filter state; the dialog works on a clone and changes here only through SetEventFilter.
    /// </summary>
    private EventFilterSettings FilterSettings;

    /// <summary>
    /// Guards against subscribing twice to EventReceived when Loaded fires more than once, and lets
    /// Unloaded unsubscribe only when subscribed.
    /// </summary>
    private bool EventSubsribed;

    public EventMonitor(IEventReaderHelper eventReaderHelper, GlobalData globalData, IEventMonitorContentMenuBuilder eventMonitorContentMenuBuilder)
    {
        this.eventReaderHelper = eventReaderHelper;
        this.globalData = globalData;
        this.eventMonitorContentMenuBuilder = eventMonitorContentMenuBuilder;
        // The view sources are created before InitializeComponent so they already exist when the
        // XAML is loaded.
        FilterSettings = new EventFilterSettings(CardholderFistLetter.All);
        this.EventsSource = new CollectionViewSource
        {
            Source = this.eventReaderHelper.Events
        };
        this.EventsSource.View.Filter = new Predicate<object>(this.EventFilter);
        this.AlarmsSource = new CollectionViewSource
        {
            Source = this.eventReaderHelper.Alarms
        };
        InitializeComponent();
        // Paired with ClientDisconnected in RemoveOnCloseEvent.
        eventReaderHelper.ClientConnected();
    }

    public bool ItemsSortedSourceSorceCompletelySet { get; set; }

    /// <summary>
    /// Like the other ITreeForm members here that return null or have empty bodies, this gives
    /// callers no control from this view.
    /// </summary>
    public CollectionViewSource ItemsSortedSource => null;

    public System.Windows.Controls.Button CancelButtonControl => null;

    public StackPanel BottomButtonsStackPanel => null;

    public System.Windows.Controls.ListBox DevicesList => null;

    public TreeFormElement RootTreeSelectedItem { get; set; }

    public ScrollViewer ContentHolder => null;

    public System.Windows.Controls.ListBox RootTreeFormListControl => null;

    public DevExpress.Xpf.Editors.TextEdit QuickFilterTextBoxControl => null;

    public bool CheckHasChangesBeforSave { get; set; }

    public BusyIndicator BusyIndicator => null;

    public OpenedWindowTypes WindowType { get; set; }

    public System.Windows.Controls.ComboBox ControllersListComboBoxControl => null;

    public LongTaskHelper LongTask => null;

    public System.Windows.Controls.Button SaveButtonControl => null;

    public System.Windows.Controls.Button DeleteButtonControl => null;

    public System.Windows.Controls.Button NewButtonControl => null;

    public System.Windows.Controls.Button CopyButtonControl => null;

    /// <summary>
    /// True while both grids are shown; the Switch methods do nothing while it is set.
    /// </summary>
    private bool IsSplitEnabled = true;

    /// <summary>
    /// Object types an event's parent object must have to pass a category filter; filled only by
    /// SetEventFilter.
    /// </summary>
    List<ObjectType> availObjTypes = new List<ObjectType>();

    /// <summary>
    /// An event passes if any parent object has an allowed type and either matches
    /// FilterSettings.ObjectID or that ID is 0, which matches any object. For example, with ID 0
    /// and allowed types taken from the category, any parent of one of those types is enough. Items
    /// that are not EventMessage are rejected unless the category is AllEvents.
    /// </summary>
    public bool EventFilter(object o)
    {
        if (FilterSettings.EventCategory == FilterCategory.AllEvents) return true;
        if (o is not EventMessage eventMessage) return false;
        return eventMessage.ParentObjects.Any(x =>
        {
            return (x.ID == FilterSettings.ObjectID || FilterSettings.ObjectID == 0) && availObjTypes.Contains(x.ObjectType);
        });
    }

    private void AlarmsGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
    }

    /// <summary>
    /// The alarms row collapses to Auto size and zero minimum, while the events row takes all
    /// remaining space with an 80-pixel floor.
    /// </summary>
    public void SwitchToEventsViewer()
    {
        if (IsSplitEnabled) return;
        AlarmsGridHeight.Height = System.Windows.GridLength.Auto;
        AlarmsGridHeight.MinHeight = 0;
        EventsGridHeight.Height = new System.Windows.GridLength(1, GridUnitType.Star);
        EventsGridHeight.MinHeight = 80;
        AlarmsGrid.Visibility = Visibility.Collapsed;
        AlarmEventSplitter.Visibility = Visibility.Collapsed;
        EventLogGrid.Visibility = Visibility.Visible;
    }

    public void SwitchToAlarmsViewer()
    {
        if (IsSplitEnabled) return;
        EventsGridHeight.Height = System.Windows.GridLength.Auto;
        EventsGridHeight.MinHeight = 0;
        AlarmsGridHeight.Height = new System.Windows.GridLength(1, GridUnitType.Star);
        AlarmsGridHeight.MinHeight = 80;
        AlarmEventSplitter.Visibility = Visibility.Collapsed;
        EventLogGrid.Visibility = Visibility.Collapsed;
        AlarmsGrid.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Returns at once when the requested mode equals the current one. IsSplitEnabled is assigned
    /// before the Switch methods are called, because they return early while it is true.
    /// </summary>
    public void SplitScreenExecute(bool IsSplit, bool IsEventsSelected)
    {
        if (IsSplitEnabled == IsSplit) return;
        IsSplitEnabled = IsSplit;
        var appSettings = App.Current.serviceProvider.GetRequiredService<AppSettings>();
        if (IsSplitEnabled)
        {
            EventsGridHeight.Height = new System.Windows.GridLength(1, GridUnitType.Star);
            EventsGridHeight.MinHeight = 80;
            AlarmsGridHeight.Height = new System.Windows.GridLength(1, GridUnitType.Star);
            AlarmsGridHeight.MinHeight = 80;
            AlarmEventSplitter.Visibility = Visibility.Visible;
            EventLogGrid.Visibility = Visibility.Visible;
            AlarmsGrid.Visibility = Visibility.Visible;
            // The pane visibility is persisted with Save below, so the mode is kept in the app
            // settings.
            appSettings.AlarmsPaneVisible = Visibility.Visible;
        }
        else
        {
            if (IsEventsSelected) SwitchToEventsViewer();
            else SwitchToAlarmsViewer();
            appSettings.AlarmsPaneVisible = Visibility.Collapsed;
        }
        appSettings.Save();
    }

    private async void AlarmVideoButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The button's DataContext is its alarm row; any other sender or context leaves
        // targetObject null and the click is ignored.
        var targetObject = ((System.Windows.FrameworkElement)(sender as System.Windows.Controls.Button))?.DataContext as AlarmMessage;
        if (targetObject == null) return;

        // The event date is passed in UTC.
        await eventReaderHelper.ShowHistoricalVideo(targetObject.AlarmID, targetObject.CameraID, targetObject.EventDate.UtcDateTime, targetObject.MellaTorClipID);
    }

    public async Task ShowEventFilter(string HelpValue)
    {
        // Returns when ShowChildIfExists reports an event filter window that is already open, so
        // only one such window is opened.
        if (await System.Windows.Application.Current.MainWindow.ShowChildIfExists(OpenedWindowTypes.EventFilter) != null) return;
        var win = new EventsFilter(
            FilterSettings.Clone(),
            SetEventFilter,
            globalData);
        HelpProvider.SetTopicId(win, HelpValue);
        System.Windows.Application.Current.MainWindow.ShowChild(win, OpenedWindowTypes.EventFilter);
    }

    /// <summary>
    /// When no single object type is chosen, every type linked to the category is allowed;
    /// otherwise only that type is. The view is refreshed so EventFilter runs again over all
    /// events.
    /// </summary>
    private void SetEventFilter(EventFilterSettings setting)
    {
        FilterSettings.Update(setting);
        availObjTypes.Clear();
        if (FilterSettings.ObjectType == ObjectType.None)
        {
            availObjTypes.AddRange(FilterCategoryHelper.GetObjectsByFilterCategory(FilterSettings.EventCategory));
        }
        else
        {
            availObjTypes.Add(FilterSettings.ObjectType);
        }
        ((ListCollectionView)this.EventsSource.View).Refresh();
    }

    public void RefreshItemSorting()
    {
    }

    public void ItemsListRefresh()
    {
    }

    public Task SetFilterBySource<T>(ObservableCollection<T> source) where T : class
    {
        return Task.CompletedTask;
    }

    public void ShowHideButtons(IUIType uiType)
    {
    }

    public void DeleteButtonEnabler(bool IsEnabled)
    {
    }

    public TreeFormState SaveAndSetFormState(Visibility visibility)
    {
        return default;
    }

    public void RestoreFormState(TreeFormState formState)
    {
    }

    public Task<bool> OnClousing()
    {
        return Task.FromResult(false);
    }

    public void RemoveOnCloseEvent()
    {
        eventReaderHelper.ClientDisconnected();
    }

    public Task OpenObject(ObjectToOpen openObject)
    {
        return Task.CompletedTask;
    }

    private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        var appSettings = App.Current.serviceProvider.GetRequiredService<AppSettings>();
        // The header is searched for only while the event grid is visible; otherwise headerElement
        // stays null and no minimum row height is set.
        GridColumnHeader headerElement = EventLogGrid.Visibility == Visibility.Visible
                ? LayoutHelper.FindElement(EventLogGrid, (FrameworkElement n) => n is GridColumnHeader) as GridColumnHeader
                : null;
        if (headerElement is not null)
        {
            // Rows are at least as tall as the column header.
            Resources["RowMinHeigh"] = headerElement.ActualHeight;
        }
        // With a fixed row height, the maximum equals the header height, so rows are pinned to it;
        // otherwise row height has no upper bound.
        if (appSettings.EventGridFixedRowHeight && headerElement is not null)
        {
            Resources["RowMaxHeigh"] = headerElement.ActualHeight;
        }
        else
        {

            Resources["RowMaxHeigh"] = double.MaxValue;
        }
        // The last column holds the additional info and follows the setting;
        // EventGridAdditionalInfoVisibleChanged reapplies it when the setting changes.
        EventLogGrid.Columns[EventLogGrid.Columns.Count - 1].Visible = appSettings.EventGridAdditionalInfoVisible;

        // Scrolls to the newest row once on load, before any new event arrives.
        EventReaderHelper_EventReceived(sender, e);

        if (!EventSubsribed)
        {
            eventReaderHelper.EventReceived += EventReaderHelper_EventReceived;

            EventSubsribed = true;
        }
    }

    public void EventGridAdditionalInfoVisibleChanged()
    {
        var appSettings = App.Current.serviceProvider.GetRequiredService<AppSettings>();
        EventLogGrid.Columns[EventLogGrid.Columns.Count - 1].Visible = appSettings.EventGridAdditionalInfoVisible;
    }

    private void EventReaderHelper_EventReceived(object sender, EventArgs e)
    {
        // With no rows after filtering, VisibleRowCount - 1 would be -1, so scrolling is skipped.
        if (((System.Windows.Data.ListCollectionView)this.EventsSource.View).Count > 0)
        {
            // Scrolls to the row shown last, which is the one with the highest visible index.
            this.EventLogGrid.View.ScrollIntoView(this.EventLogGrid.GetRowHandleByVisibleIndex(((DataControlBase)this.EventLogGrid).VisibleRowCount - 1));
        }
    }

    private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        if (EventSubsribed)
        {
            eventReaderHelper.EventReceived -= EventReaderHelper_EventReceived;

            EventSubsribed = false;
        }
    }

    /// <summary>
    /// The default grid menu is cleared first. If the click was not on an event row, Handled stays
    /// true and the empty menu is suppressed. Otherwise the menu shows only when the builder
    /// returns true.
    /// </summary>
    private void TableView_ShowGridMenu(object sender, GridMenuEventArgs e)
    {
        e.Handled = true;
        ((PopupMenu)e.MenuInfo.Menu).Items.Clear();
        var row = (e.MenuInfo as GridCellMenuInfo)?.OriginalRow as EventMessage;
        if (row == null) return;
        e.Handled = !eventMonitorContentMenuBuilder.Build(((PopupMenu)e.MenuInfo.Menu).Items, row);
    }

    private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
        // Double clicks outside a data row, such as on headers or empty space, are left to the
        // grid.
        if (!e.HitInfo.InRow) return;
        e.Handled = true;
        int rowHandle = e.HitInfo.RowHandle;
        var targetObject = (this.EventLogGrid.GetRow(rowHandle) as EventMessage);
        eventReaderHelper.EventLogGrid_MouseDoubleClick(targetObject);
    }

    private void AlarmsTableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
        if (!e.HitInfo.InRow) return;
        e.Handled = true;
        int rowHandle = e.HitInfo.RowHandle;
        var targetObject = (this.AlarmsGrid.GetRow(rowHandle) as AlarmMessage);
        eventReaderHelper.ShowAlarmInfo(Visibility.Visible, targetObject, false);
    }

    public void ChangeListControlVisibility(Visibility? RootListVisibility = null, Visibility? DeviceListVisibility = null)
    {
        return;
    }
}
