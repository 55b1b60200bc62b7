/*
 * Runs a WPF list-and-edit screen for cardholders of one CardholderType. The derived screen's XAML
 * supplies the controls through the abstract members. On the first Loaded event the screen wires
 * those controls, loads the lookup lists into globalData.Cache and then loads the cardholder list
 * for the chosen first letter. Selecting a list entry fetches the full cardholder, opens an edit
 * session on it and makes it the DataContext the edit control binds to. New, Copy, Cancel, Save
 * and Delete act on that DataContext and keep the short list entries in step. Server calls sit
 * between LongTask.Start and Finish, and request errors go to
 * HttpExceptionParcer.RequestErrorParce.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using CardholderField = GalleLin.Common.CardholderField;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The base of the cardholder screens (Cardholders, Cars, Visitors): the list of cardholders of one
    /// type on the left, the edit control of the selected one on the right and the edit buttons.
    /// The derived screen's XAML supplies the controls through the abstract members.
    /// </summary>
    public abstract class CardholderWindow : UserControl, ICardholderWindow, ICacheConsumer, IEditButtons, IRemoveOnCloseEvent
    {
        /// <summary>
        /// Tags passed to LongTask.Start and LongTask.Finish, so that each Start and its Finish
        /// name the same operation.
        /// </summary>
        enum LongTaskType { LoadData, LoadCardholder, SaveCardholder, DeleteCardholder, BatchAdd }

        protected readonly ICardholderControl cardholderControl;
        protected readonly ISystemFreezeDateHelper freezeDateHelper;
        protected readonly GlobalData globalData;
        protected readonly IServiceProvider serviceProvider;
        /// <summary>
        /// Short entries shown in the left list; Save and Delete update it in place, so the list is
        /// not fetched again after an edit.
        /// </summary>
        readonly ObservableCollection<CardholderBase> cardholdersList = [];
        /// <summary>
        /// Wraps cardholdersList so that QuickFilter can be applied through its View without
        /// changing the collection itself.
        /// </summary>
        readonly CollectionViewSource cardholdersSource = new();
        /// <summary>
        /// Set at the start of the first Loaded event; until then SelectCardholder only records the
        /// ID.
        /// </summary>
        bool isLoaded;

        /// <summary>
        /// The type of the cardholders this screen lists and creates.
        /// </summary>
        public CardholderType CardholderType { get; set; }

        /// <summary>
        /// A cardholder to select once the list is loaded (set by the opener).
        /// </summary>
        public int? LookupCardholderID { get; set; }

        /// <summary>
        /// The busy indicator's IsBusy is bound to this helper's IsBusy in the Loaded handler.
        /// </summary>
        public LongTaskHelper LongTask { get; } = new();
        public FrameworkElement FrameworkElement => this;
        public UserControl UIElement => this;
        /// <summary>
        /// Invoked with this window by CancelLongOperationButtonClick; when it is unset, nothing
        /// happens.
        /// </summary>
        public Action<ICardholderWindow> CancelLongOperation { get; set; }
        public string Title { get; set; }
        public string BusyIndicatorText { get; set; } = "Please wait...";

        /// <summary>
        /// These sources are handed to the edit control by HoldCardholderControl, and LoadLookups
        /// later points them at the cached lists, so the control sees the data without being handed
        /// the sources again.
        /// </summary>
        public CollectionViewSource BadgeTypeSource { get; } = new();
        public CollectionViewSource CardClassSource { get; } = new();
        public CollectionViewSource CardFormatSource { get; } = new();
        public CollectionViewSource ParkingAssignmentSource { get; } = new();
        public CollectionViewSource ParkingDesignationSource { get; } = new();
        public CollectionViewSource DepartmentSource { get; } = new();
        public CollectionViewSource EmployeeClassSource { get; } = new();
        public CollectionViewSource PrimaryLocationSource { get; } = new();
        public CollectionViewSource AccessLevelSource { get; } = new();
        public CollectionViewSource CarsSource { get; } = new();
        /// <summary>
        /// Plain lists, refilled in place by LoadLookups (Clear, then AddRange), because the edit
        /// control holds these same instances.
        /// </summary>
        public List<Tenant> TenantsSource { get; } = [];
        public List<CardholderCustomField> UserFieldsSource { get; } = [];
        /// <summary>
        /// Taken from globalData once, in the constructor.
        /// </summary>
        public CardholderFormFields CardholderFormLabelFields { get; }

        public ICardholderControl CardholderCtrl => cardholderControl;
        public bool WindowClosed { get; private set; }

        /// <summary>
        /// Derived screens map these to their XAML elements. Loaded null-checks only the search and
        /// batch-add buttons (and uses ?. on BusyIndicator); the list, the quick filter box and the
        /// letter combo box are used without checks, so they must not be null.
        /// </summary>
        public abstract ListBox DevicesList { get; }
        protected abstract Button CopyButtonExternal { get; }
        public abstract Button NewButtonControl { get; }
        public abstract StackPanel BottomButtonsStackPanel { get; }
        public abstract Button SaveButtonControl { get; }
        public abstract Button DeleteButtonControl { get; }
        public abstract Button CancelButtonControl { get; }
        public abstract OpenedWindowTypes WindowType { get; set; }
        protected abstract Button BatchAddButtonExternal { get; }
        public abstract BusyIndicator BusyIndicator { get; }
        protected abstract Button SearchButtonExternal { get; }
        protected abstract Button NewButtonExternal { get; }
        protected abstract Button DeleteButtonExternal { get; }
        protected abstract Button SaveButtonExternal { get; }
        public abstract ListBox CardholdersListExternal { get; }
        public abstract TextEdit QuickFilterTextBoxControl { get; }
        public abstract ComboBox ControllersListComboBoxControl { get; }
        public abstract Button CopyButtonControl { get; }

        /// <summary>
        /// Only stores the dependencies and subscribes to Loaded; the lists load in the Loaded
        /// handler, after the derived constructor's InitializeComponent has created the controls
        /// that the abstract getters return.
        /// </summary>
        protected CardholderWindow(ICardholderControl cardholderControl,
            ISystemFreezeDateHelper freezeDateHelper,
            GlobalData globalData,
            IServiceProvider serviceProvider)
        {
            this.cardholderControl = cardholderControl;
            this.freezeDateHelper = freezeDateHelper;
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
            CardholderFormLabelFields = globalData.CardholderFormLabelFields;

            Loaded += CardholderWindow_Loaded;
        }

        /// <summary>
        /// Makes an employee ID for a cardholder whose ID is not entered by hand: the prefix and
        /// the current time to the millisecond.
        /// </summary>
        public static string GenereateEmployeeID(string prefix)
        {
            // The format gives 15 digits: a two-digit year, then month, day, hour, minute, second
            // and millisecond, all in local time. Two calls within the same millisecond with the
            // same prefix give the same ID.
            return prefix + DateTime.Now.ToString("yyMMddHHmmssfff");
        }

        public void ReloadUserFields()
        {
            cardholderControl.ReloadUserFields();
        }

        public void RemoveOnCloseEvent()
        {
            // Only records the close; WindowClosed exposes it to code that holds this window.
            WindowClosed = true;
        }

        /// <summary>
        /// Order here: bind the busy indicator, wire the buttons and list, then load the lookups,
        /// then load the cardholders, then select any pending cardholder. Because this is an async
        /// void handler, each awaited step catches its own request errors.
        /// </summary>
        private async void CardholderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes again each time the docked panel is shown: the lists load once.
            if (isLoaded)
                return;
            isLoaded = true;

            BusyIndicator?.SetBinding(BusyIndicator.IsBusyProperty, new Binding(nameof(LongTaskHelper.IsBusy)) { Source = LongTask });
            freezeDateHelper.CheckButtonEnable(this, new TreeFormElement { UserControl = GetType() });

            // Search runs the application-wide RoutedCommand stored under the "CardholdersSearch"
            // resource key, with the main window as its target; if the resource is missing or is
            // not a RoutedCommand, the click does nothing.
            if (SearchButtonExternal != null)
                SearchButtonExternal.Click += (s, a) => (Application.Current.Resources["CardholdersSearch"] as RoutedCommand)?.Execute(null, Application.Current.MainWindow);
            // Batch add is offered only on Visitor screens; on screens of other types the button
            // is collapsed, and when the button is null neither branch wires anything.
            if (BatchAddButtonExternal != null && CardholderType != CardholderType.Visitor)
                BatchAddButtonExternal.Visibility = Visibility.Collapsed;
            else if (BatchAddButtonExternal != null)
                BatchAddButtonExternal.Click += async (s, a) => await BatchAddButtonClick();

            var list = CardholdersListExternal;
            cardholdersSource.Source = cardholdersList;
            // The list is bound to the view, not to the collection, so the quick filter applies.
            list.ItemsSource = cardholdersSource.View;
            list.ItemTemplate = NameTemplate();
            // Only a non-null selection loads a cardholder. Setting SelectedItem to null (New,
            // Copy) therefore leaves the form as those methods set it.
            list.SelectionChanged += async (s, a) =>
            {
                if (list.SelectedItem is CardholderBase item)
                    await ShowCardholder(item.ID);
            };
            cardholdersSource.View.Filter = QuickFilter;
            // Each change in the filter box re-runs QuickFilter over the entries already loaded;
            // it does not call the server.
            QuickFilterTextBoxControl.EditValueChanged += (s, a) => cardholdersSource.View.Refresh();

            // This combo box holds the first-letter choices. Its SelectedItem is set before
            // SelectionChanged is subscribed, so the initial value triggers no load; the load
            // happens once below.
            var letters = ControllersListComboBoxControl;
            letters.ItemsSource = Enum.GetValues<CardholderFistLetter>();
            letters.SelectedItem = CardholderFistLetter.All;
            letters.SelectionChanged += async (s, a) => await LoadCardholders();

            // The lookups load before the list, so drop-down sources are filled by the time a
            // cardholder is shown.
            await LoadLookups();
            await LoadCardholders();

            // The ID may come from the opener or from a SelectCardholder call made before the
            // screen loaded.
            if (LookupCardholderID is int id)
                await SelectCardholder(id);
        }

        /// <summary>
        /// Selects the cardholder in the list (shows it when the list does not hold it); before the
        /// screen has loaded, it is selected once the list is loaded.
        /// </summary>
        protected async Task SelectCardholder(int id)
        {
            // Always recorded, so that a call made before loading is replayed by the Loaded
            // handler.
            LookupCardholderID = id;
            if (!isLoaded)
                return;

            // If the ID is in the loaded list, the selection change loads it through
            // ShowCardholder. If it is not in the list (for example, another letter is chosen),
            // the selection stays null and the cardholder is fetched directly.
            CardholdersListExternal.SelectedItem = cardholdersList.FirstOrDefault(x => x.ID == id);
            if (CardholdersListExternal.SelectedItem == null)
                await ShowCardholder(id);
        }

        /// <summary>
        /// Shows "Last name, First name" in the cardholders list.
        /// </summary>
        static DataTemplate NameTemplate()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            // A LastName X and a FirstName Y show as "X, Y".
            var binding = new MultiBinding { StringFormat = "{0}, {1}" };
            binding.Bindings.Add(new Binding(nameof(CardholderBase.LastName)));
            binding.Bindings.Add(new Binding(nameof(CardholderBase.FirstName)));
            text.SetBinding(TextBlock.TextProperty, binding);
            return new DataTemplate { VisualTree = text };
        }

        /// <summary>
        /// Empty filter text keeps every entry. Otherwise an entry is kept when its last name,
        /// first name or employee ID contains the text in any letter case; a null field counts as
        /// no match. For example, the text "sm" keeps an entry whose LastName contains "SM".
        /// </summary>
        bool QuickFilter(object obj)
        {
            var text = QuickFilterTextBoxControl.Text;
            if (string.IsNullOrEmpty(text) || obj is not CardholderBase item)
                return true;

            return (item.LastName?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false)
                || (item.FirstName?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false)
                || (item.EmployeeID?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false);
        }

        /// <summary>
        /// Loads the lookup lists into the shared cache (as the template cache does) and points the
        /// sources at them; drop-down sources take the entries of their field.
        /// </summary>
        async Task LoadLookups()
        {
            var tenants = serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ITenants>();
            var cardFormats = serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ICardFormats>();
            var accessLevels = serviceProvider.GetRequiredService<Business.Interfaces.SystemAdministration.IAccessLevels>();
            var dropDownFields = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.IDropDownFields>();
            var customFields = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICardholderCustomFields>();

            try
            {
                // The five lists load concurrently and are read back from globalData.Cache below.
                // If one request fails, the error is reported and the method goes on with whatever
                // the cache holds.
                await Task.WhenAll(
                    this.GetServerData<Tenant>(this, globalData, () => tenants.Get(this, this)),
                    this.GetServerData<CardFormat>(this, globalData, () => cardFormats.Get(this, this)),
                    this.GetServerData<AccessLevel>(this, globalData, () => accessLevels.GetList(this, this)),
                    this.GetServerData<CardholderDropDownEntity>(this, globalData, () => dropDownFields.GetList(this, this)),
                    this.GetServerData<CardholderCustomField>(this, globalData, () => customFields.GetList(this, this)));
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }

            // Cache.Get results are assigned as they are here; the two plain lists below use ?? []
            // so that a missing entry leaves them empty.
            CardFormatSource.Source = globalData.Cache.Get<CardFormat>();
            AccessLevelSource.Source = globalData.Cache.Get<AccessLevel>();
            TenantsSource.Clear();
            TenantsSource.AddRange(globalData.Cache.Get<Tenant>() ?? []);
            UserFieldsSource.Clear();
            UserFieldsSource.AddRange(globalData.Cache.Get<CardholderCustomField>() ?? []);
            // Set even after a failed load, once the sources have been pointed at whatever the
            // cache holds.
            cardholderControl.IsTenantsLoaded = true;

            // One collection holds the entries of every drop-down field; each of the seven sources
            // below views it through its own field filter.
            var entries = globalData.Cache.Get<CardholderDropDownEntity>();
            SetDropDownSource(BadgeTypeSource, entries, CardholderField.BadgeType);
            SetDropDownSource(CardClassSource, entries, CardholderField.CardClass);
            SetDropDownSource(PrimaryLocationSource, entries, CardholderField.PrimaryLocation);
            SetDropDownSource(DepartmentSource, entries, CardholderField.Department);
            SetDropDownSource(EmployeeClassSource, entries, CardholderField.EmployeeClass);
            SetDropDownSource(ParkingDesignationSource, entries, CardholderField.ParkingDesignation);
            SetDropDownSource(ParkingAssignmentSource, entries, CardholderField.ParkingAssignment);
            // Called after UserFieldsSource has been refilled, so the control rebuilds its user
            // fields from the new list.
            cardholderControl.ReloadUserFields();
        }

        /// <summary>
        /// Sets the source and then filters its view to the entries of one field; for example,
        /// BadgeTypeSource keeps only entries whose FieldID is CardholderField.BadgeType. A null
        /// entries collection gives no view, so no filter is set.
        /// </summary>
        internal static void SetDropDownSource(CollectionViewSource source, ObservableCollection<CardholderDropDownEntity> entries, CardholderField field)
        {
            source.Source = entries;
            if (source.View != null)
                source.View.Filter = o => o is CardholderDropDownEntity entry && entry.FieldID == field;
        }

        /// <summary>
        /// Loads the cardholders of this screen's type whose name starts with the chosen letter.
        /// </summary>
        async Task LoadCardholders()
        {
            // All is sent as null and any other letter as itself, together with this screen's
            // CardholderType.
            var letter = ControllersListComboBoxControl.SelectedItem as CardholderFistLetter?;
            LongTask.Start(LongTaskType.LoadData);
            try
            {
                var items = await serviceProvider.GetRequiredService<ICardholders>()
                    .ShortByLetter_GetList(letter == CardholderFistLetter.All ? null : letter, CardholderType);
                // The list is cleared only after the request returns, so a failed request leaves
                // the previous entries; a null result leaves the list empty.
                cardholdersList.Clear();
                foreach (var item in items ?? [])
                    cardholdersList.Add(item);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.LoadData);
            }
        }

        /// <summary>
        /// Fetches the full cardholder and opens an edit session on it, so that Cancel can roll
        /// changes back. The control is reset before the new DataContext is set, and then the photo
        /// and the signature load one after the other. If the fetch fails, the previous DataContext
        /// stays.
        /// </summary>
        async Task ShowCardholder(int id)
        {
            LongTask.Start(LongTaskType.LoadCardholder);
            try
            {
                var cardholder = await serviceProvider.GetRequiredService<ICardholders>().Get(id);
                cardholder.BeginEdit();
                cardholderControl.Reset();
                DataContext = cardholder;
                await cardholderControl.LoadImage(new ClientCommon.WebServiceModels.BLOB.CardholderImage { CardholderID = id, ImageType = ImageType.CardholderImage });
                await cardholderControl.LoadImage(new ClientCommon.WebServiceModels.BLOB.CardholderImage { CardholderID = id, ImageType = ImageType.CardholderSign });
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.LoadCardholder);
            }
        }

        /// <summary>
        /// Adds visitors in a batch through the BatchAdd window (the cardholder templates and the
        /// card formats to choose from) and reloads the list.
        /// </summary>
        async Task BatchAddButtonClick()
        {
            var templates = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICardholderTemplates>();
            try
            {
                // Templates go into the shared cache; if this fails, the window is not opened.
                await this.GetServerData<CardholderTemplate>(this, globalData, () => templates.GetList(this, this));
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
                return;
            }

            // The card formats come from CardFormatSource when its source is an
            // ObservableCollection<CardFormat>; otherwise an empty collection is passed.
            var window = new BatchAdd(globalData.IsEmployeeIDRequired, globalData.Cache.Get<CardholderTemplate>() ?? [],
                CardFormatSource.Source as ObservableCollection<CardFormat> ?? [], freezeDateHelper);
            // Any result other than true (a cancelled dialog) ends here without sending anything.
            if (Window.GetWindow(this).ShowChildModal(window) != true)
                return;

            LongTask.Start(LongTaskType.BatchAdd);
            try
            {
                await serviceProvider.GetRequiredService<ICardholdersBatch>().BatchAdd(window.BatchAddData);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.BatchAdd);
            }
            // The list is reloaded even when the batch request failed, because the catch does not
            // return.
            await LoadCardholders();
        }

        /// <summary>
        /// Puts the cardholder control into the holder with this window's lookup sources (the
        /// Cardholders and Visitors screens).
        /// </summary>
        protected void HoldCardholderControl(CardholderControl control, Panel holder)
        {
            control.BadgeTypeSource = BadgeTypeSource;
            control.CardClassSource = CardClassSource;
            control.CardFormatSource = CardFormatSource;
            control.ParkingDesignationSource = ParkingDesignationSource;
            control.ParkingAssignmentSource = ParkingAssignmentSource;
            control.PrimaryLocationSource = PrimaryLocationSource;
            control.DepartmentSource = DepartmentSource;
            control.EmployeeClassSource = EmployeeClassSource;
            control.AccessLevelSource = AccessLevelSource;
            control.TenantsSource = TenantsSource;
            control.UserFieldsSource = UserFieldsSource;
            control.CardholderFormLabelFields = CardholderFormLabelFields;
            control.IsTemplateMode = false;
            holder.Children.Add(control);
        }

        // The edit buttons' Click handlers of the Cardholders and Visitors screens.
        protected async void NewClick(object sender, RoutedEventArgs e) => await NewButtonClick();

        protected void CopyClick(object sender, RoutedEventArgs e) => CopyButtonClick();

        protected void CancelClick(object sender, RoutedEventArgs e) => CancelButtonClick();

        protected async void SaveClick(object sender, RoutedEventArgs e) => await SaveButtonClick();

        protected async void DeleteClick(object sender, RoutedEventArgs e) => await DeleteButtonClick();

        /// <summary>
        /// Closes the dock panel of this screen (named after its WindowType).
        /// </summary>
        protected void CloseClick(object sender, RoutedEventArgs e)
        {
            // Finds the LayoutPanel whose Name equals WindowType.ToString() (for the Cardholders
            // screen, "Cardholders") and closes it; if there is no main window or no such panel,
            // nothing happens.
            var mainWindow = this.GetMainWindow();
            if (mainWindow == null) return;

            var layout = mainWindow.DockManager.GetItems().OfType<LayoutPanel>()
                .FirstOrDefault(x => x.Name == WindowType.ToString());
            if (layout == null) return;

            mainWindow.DockManager.DockController.Close(layout);
        }

        protected void CancelLongOperationButtonClick()
        {
            CancelLongOperation?.Invoke(this);
        }

        protected Task NewButtonClick()
        {
            // Clearing the selection loads nothing, because the SelectionChanged handler acts only
            // on a non-null item.
            CardholdersListExternal.SelectedItem = null;
            cardholderControl.Reset();
            // The ID is left at its default; Save treats an ID of 0 or less as a new cardholder.
            var cardholder = new Cardholder { CardholderType = CardholderType, Cards = [], Cars = [], Tenants = [] };
            cardholder.BeginEdit();
            DataContext = cardholder;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A new cardholder with the fields of the shown one, a new employee ID and no cards.
        /// </summary>
        protected void CopyButtonClick()
        {
            if (DataContext is not Cardholder source)
                return;

            // ID 0 makes Save add the copy instead of updating the source. The empty prefix makes
            // the employee ID the 15-digit timestamp alone. Cards are dropped, while Cars and
            // Tenants are copied into new lists, so adding to or removing from the copy's lists
            // leaves the source's lists unchanged (the elements themselves are shared).
            var copy = (Cardholder)source.Clone();
            copy.ID = 0;
            copy.EmployeeID = GenereateEmployeeID(string.Empty);
            copy.Cards = [];
            copy.Cars = [.. source.Cars ?? []];
            copy.Tenants = [.. source.Tenants ?? []];
            CardholdersListExternal.SelectedItem = null;
            cardholderControl.Reset();
            copy.BeginEdit();
            DataContext = copy;
        }

        protected void CancelButtonClick()
        {
            if (DataContext is not Cardholder cardholder)
                return;

            // CancelEdit rolls the fields back, and BeginEdit opens a new session for further
            // edits. DataContext is set to null first so that assigning the same object again
            // re-binds the form. An unsaved cardholder (ID 0 or less) leaves the form empty.
            cardholder.CancelEdit();
            cardholder.BeginEdit();
            DataContext = null;
            if (cardholder.ID > 0)
                DataContext = cardholder;
        }

        protected async Task SaveButtonClick()
        {
            // Nothing is sent unless a Cardholder is shown and the control validates it.
            if (DataContext is not Cardholder cardholder || !cardholderControl.Validate())
                return;

            cardholderControl.AcceptChanges();
            LongTask.Start(LongTaskType.SaveCardholder);
            try
            {
                // Captured before AddUpdate, because the ID is replaced by the server's ID below.
                var isNew = cardholder.ID <= 0;
                var saved = await serviceProvider.GetRequiredService<ICardholders>().AddUpdate(cardholder);
                // A null result keeps the current ID.
                if (saved != null)
                    cardholder.ID = saved.ID;
                // Images are saved after the ID is known, so a new cardholder's images go under
                // its new ID.
                if (cardholderControl is CardholderControl control)
                    await control.SaveImages(cardholder.ID);
                // EndEdit commits the saved state, and BeginEdit opens a new session, so a later
                // Cancel rolls back only to this save.
                cardholder.EndEdit();
                cardholder.BeginEdit();

                // Updates the matching short entry, or adds one; for example, a new cardholder
                // saved as ID 42 adds CardholderBase { ID = 42 } with its names. Refresh
                // re-applies the quick filter to the new names.
                var item = cardholdersList.FirstOrDefault(x => x.ID == cardholder.ID);
                if (item == null)
                    cardholdersList.Add(item = new CardholderBase { ID = cardholder.ID });
                item.FirstName = cardholder.FirstName;
                item.LastName = cardholder.LastName;
                item.EmployeeID = cardholder.EmployeeID;
                cardholdersSource.View.Refresh();
                // Selecting the new entry raises SelectionChanged, which loads it again from the
                // server through ShowCardholder.
                if (isNew)
                    CardholdersListExternal.SelectedItem = item;
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.SaveCardholder);
            }
        }

        protected async Task DeleteButtonClick()
        {
            // An unsaved cardholder (ID 0 or less) has nothing to delete on the server.
            if (DataContext is not Cardholder cardholder || cardholder.ID <= 0)
                return;

            // The confirmation defaults to Yes; any other answer cancels the delete.
            if (ThemedMessageBox.Show("Cardholder deleting...", "Do you really want to delete current cardholder?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Question)
                                      {
                                          Owner = Window.GetWindow(this),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      }) != MessageBoxResult.Yes)
                return;

            LongTask.Start(LongTaskType.DeleteCardholder);
            try
            {
                // The entry is removed from the list and the form is cleared only after the server
                // delete succeeds; on failure both stay as they were.
                await serviceProvider.GetRequiredService<ICardholders>().Delete(cardholder.ID);
                var item = cardholdersList.FirstOrDefault(x => x.ID == cardholder.ID);
                if (item != null)
                    cardholdersList.Remove(item);
                DataContext = null;
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            finally
            {
                LongTask.Finish(LongTaskType.DeleteCardholder);
            }
        }
    }
}
