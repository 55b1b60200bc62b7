/*
 * Drives a two-level editor. The root list picks a TreeFormElement, which supplies the editor
 * UserControl and the delegates the control calls: loading items, loading a full element, saving,
 * deleting, copying, filtering and preloading cache. The second list (ItemsList) shows that
 * entry's items through a filtered, sorted CollectionViewSource. The selected item becomes the
 * DataContext of the editor area. Selection changes in the root list, the item list and the
 * controller combo box all run the same unsaved-changes prompt; on Yes the selection is reverted,
 * the intended move is stored in CloseDelegate, and CheckNextAction replays it after a successful
 * save. The flags CancelSelectedChanged and quickFilterChangedProgramatically silence the handlers
 * while code sets selections or filter text, and a one-shot timer debounces quick-filter typing.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Converters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra.UI.ModalWindows;

public partial class TreeFormControl : UserControl, ITreeForm, IRemoveOnCloseEvent, IOpenObject, ILongTask, IEditButtons, ICacheConsumer
{
    /// <summary>
    /// Text matched against item names by QuickCardholderFilter; OnPropertyChanged watches it to
    /// start the debounce timer, and the default is an empty string, which filters nothing.
    /// </summary>
    public static readonly DependencyProperty QuickFilterProperty = DependencyProperty.Register("QuickFilter", typeof(string), typeof(TreeFormControl), new PropertyMetadata(""));
    /// <summary>
    /// The root entry in effect; while it is null the quick filter accepts every item, the
    /// item-selection logic clears the editor, and OpenObject keeps waiting.
    /// </summary>
    public static readonly DependencyProperty RootTreeSelectedItemProperty = DependencyProperty.Register("RootTreeSelectedItem", typeof(TreeFormElement), typeof(TreeFormControl), new PropertyMetadata(null));

    public string QuickFilter
    {
        get
        {
            return (string)GetValue(QuickFilterProperty);
        }
        set
        {
            SetValue(QuickFilterProperty, value);
        }
    }

    public TreeFormElement RootTreeSelectedItem
    {
        get
        {
            return (TreeFormElement)GetValue(RootTreeSelectedItemProperty);
        }
        set
        {
            SetValue(RootTreeSelectedItemProperty, value);
        }
    }

    public FrameworkElement FrameworkElement => this;

    public GalleLin.Ultra.Controls.BusyIndicator BusyIndicator => IsBusyIndicator;

    private readonly ISystemFreezeDateHelper freezeDateHelper;

    private readonly GlobalData globalData;

    /// <summary>
    /// While false, ItemsList selection events are ignored by the event handler; setting it back to
    /// true replays the selection through the property setter.
    /// </summary>
    private bool itemsSortedSourceSorceCompletelySet = true;

    /// <summary>
    /// Raised only around code that puts a selection back after the user chose Cancel or Yes, so
    /// the three selection handlers return at once instead of prompting a second time.
    /// </summary>
    private bool CancelSelectedChanged;

    /// <summary>
    /// Pending action to run once after a successful save, such as moving to the selection the user
    /// asked for or closing the panel; Save clears it when validation fails.
    /// </summary>
    private Action CloseDelegate;

    /// <summary>
    /// One-shot debounce timer. It is created with only a callback, so it never fires until Change
    /// gives it a due time, and its callback runs off the UI thread.
    /// </summary>
    private System.Threading.Timer timerKeyboardDelay;

    /// <summary>
    /// Becomes true once the first root entry has finished loading its items; OpenObject re-queues
    /// itself until then.
    /// </summary>
    private bool controlWasLoaded;

    public bool ItemsSortedSourceSorceCompletelySet
    {
        get
        {
            return itemsSortedSourceSorceCompletelySet;
        }
        set
        {
            itemsSortedSourceSorceCompletelySet = value;
            // After a bulk load, moving the view's current item to the first row normally changes
            // the selection and runs the selection logic; nothing happens while the list or its
            // source does not yet exist.
            if (value && ItemsList != null && ItemsSortedSource != null)
            {
                var CurrentValue = ItemsList.SelectedValue;
                (ItemsSortedSource.View as ListCollectionView)?.MoveCurrentToFirst();

                // If the first row was already the selected object (a reference comparison), no
                // SelectionChanged event fires, so the selection logic is called by hand to load
                // that item into the editor.
                if (CurrentValue != null && CurrentValue == ItemsList.SelectedValue)
                {
                    ItemsList_SelectionChanged(new ArrayList() { ItemsList.SelectedValue }, new ArrayList());
                }
            }
        }
    }

    /// <summary>
    /// Always starts with one "All" entry whose ID is int.MinValue; FilterByController treats that
    /// ID as matching every controller.
    /// </summary>
    public ObservableCollection<BaseHardwareClass> AllContollerListSource { get; private set; }

    public CollectionViewSource ItemsSortedSource { get; private set; }

    public LongTaskHelper LongTask { get; private set; }

    /// <summary>
    /// When true (the default), Save does nothing for an object whose HasChanges is false; set it
    /// to false to force a save anyway.
    /// </summary>
    public bool CheckHasChangesBeforSave { get; set; }
    public CollectionViewSource ContollerListSource { get; private set; }
    /// <summary>
    /// A continuation that InitialSelectItem runs instead of selecting the first row; OpenObject
    /// sets it before switching root entries so the requested object is selected after the new
    /// items load.
    /// </summary>
    public Action AutomaticInitialSelectItem { get; set; }

    public Button SaveButtonControl { get => SaveButton; }
    public ScrollViewer ContentHolder => ControlContentHolder;

    public Button DeleteButtonControl { get => DeleteButton; }

    public Button NewButtonControl { get => NewButton; }

    public Button CopyButtonControl { get => CopyButton; }
    public Button CancelButtonControl => CancelButton;

    public StackPanel BottomButtonsStackPanel => BottomButtonsStack;

    public ListBox DevicesList => ItemsList;
    public ListBox RootTreeFormListControl => RootTreeFormList;
    public DevExpress.Xpf.Editors.TextEdit QuickFilterTextBoxControl => QuickFilterTextBox;
    public OpenedWindowTypes WindowType { get; set; }

    public ComboBox ControllersListComboBoxControl => ControllersListComboBox;

    /// <summary>
    /// Per-entry predicate taking the item and the controller combo's selected item;
    /// QuickCardholderFilter ANDs its result with the name match, and a root switch sets it to the
    /// entry's own method or to FilterByController.
    /// </summary>
    private Func<object, object, bool> FilterByMethod { get; set; }

    /// <summary>
    /// Needs the freeze-date helper, used after each load to enable or disable buttons, and
    /// GlobalData, which holds the operator rights read by ShowHideButtons.
    /// </summary>
    public TreeFormControl(ISystemFreezeDateHelper freezeDateHelper, GlobalData globalData)
    {
        this.ItemsSortedSourceSorceCompletelySet = true;
        // With no due time given, the timer stays dormant; OnPropertyChanged arms it and each
        // selection handler disarms it.
        this.timerKeyboardDelay = new System.Threading.Timer((c) => ItemsListRefresh());

        this.AutomaticInitialSelectItem = null;
        this.CheckHasChangesBeforSave = true;
        CancelSelectedChanged = false;
        AllContollerListSource = new ObservableCollection<BaseHardwareClass>() { new BaseHardwareClass { ID = int.MinValue, Name = "All" } };
        LongTask = new LongTaskHelper();

        ItemsSortedSource = new CollectionViewSource();
        // The filter handler is attached once here; later changes of Source keep using it.
        ItemsSortedSource.Filter += QuickCardholderFilter;

        ContollerListSource = new CollectionViewSource();

        this.freezeDateHelper = freezeDateHelper;
        this.globalData = globalData;
        this.InitializeComponent();
    }

    /// <summary>
    /// Looks up the operator's right for the editor's page. With no IUIType, UIInterface.None or no
    /// matching right, New, Save and Delete are all shown. W or WD shows New and Save, and D or WD
    /// shows Delete. Example: a LiveReport editor with right D gets New hidden, Save shown through
    /// the LiveReport exception, and Delete shown.
    /// </summary>
    public void ShowHideButtons(IUIType uiType)
    {
        UIInterface UI = UIInterface.None;
        UserRight UserR = null;

        if (uiType != null)
            UI = uiType.UIType;

        if (UI != UIInterface.None)
            UserR = globalData?.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UI);

        if (UserR == null)
        {
            NewButton.Visibility = Visibility.Visible;
            SaveButton.Visibility = Visibility.Visible;
            DeleteButton.Visibility = Visibility.Visible;
            return;
        }

        if (UserR.Right == Rights.W || UserR.Right == Rights.WD)
        {
            NewButton.Visibility = Visibility.Visible;
            SaveButton.Visibility = Visibility.Visible;
        }
        else
        {
            NewButton.Visibility = Visibility.Collapsed;
            SaveButton.Visibility = Visibility.Collapsed;

            if (UI == UIInterface.LiveReport)
                if (UserR.Right == Rights.D)
                    SaveButton.Visibility = Visibility.Visible;
        }

        if (UserR.Right == Rights.D || UserR.Right == Rights.WD)
            DeleteButton.Visibility = Visibility.Visible;
        else
            DeleteButton.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Called from the timer's thread-pool callback as well as the UI thread; off the UI thread it
    /// re-posts itself to the Dispatcher, because the view may only be refreshed on the UI thread.
    /// </summary>
    public void ItemsListRefresh()
    {
        if (Dispatcher.CheckAccess())
            ItemsSortedSource?.View?.Refresh();
        else
        {
            Dispatcher.BeginInvoke(ItemsListRefresh);
        }
    }

    /// <summary>
    /// Accepts anything that is not an on-controller device, any owner that is not an IBaseClass,
    /// and any item while the combo has no selection. Example: with controller ID 5 selected, a
    /// device with ControllerID 3 is rejected, while the "All" entry (ID int.MinValue) accepts it.
    /// </summary>
    public bool FilterByController(object Item, object OwnerObject)
    {
        if (Item is not BaseHardwareOnControllerClass device)
            return true;

        if (OwnerObject is not IBaseClass ownerObject)
            return true;

        if (ControllersListComboBox.SelectedItem == null)
            return true;

        return (device.ControllerID == ownerObject.ID || ownerObject.ID == int.MinValue);
    }

    /// <summary>
    /// Accepts non-IBaseClass items, every item while no root entry is selected, and every item
    /// when there is neither filter text nor a FilterByMethod.
    /// </summary>
    private void QuickCardholderFilter(object sender, FilterEventArgs e)
    {
        if (e.Item is not IBaseClass i)
        {
            e.Accepted = true;
            return;
        }

        if (RootTreeSelectedItem == null)
        {
            e.Accepted = true;
            return;
        }

        if (string.IsNullOrWhiteSpace(QuickFilter) && FilterByMethod == null)
        {
            e.Accepted = true;
            return;
        }

        var FilterAccepted = FilterByMethod?.Invoke(e.Item, ControllersListComboBox.SelectedItem) ?? true;

        if (string.IsNullOrWhiteSpace(QuickFilter))
        {
            e.Accepted = FilterAccepted;
            return;
        }

        // The match is a trimmed, culture-invariant, case-insensitive substring test: the filter "
        // door " matches "Front Door". An item with a null Name gives null >= 0, which is false,
        // so it is rejected once filter text exists.
        e.Accepted = FilterAccepted && (i.Name?.IndexOf(QuickFilter.Trim(), StringComparison.InvariantCultureIgnoreCase) >= 0);
    }

    private GridLength LeftColumnWidth = GridLength.Auto;
    private GridLength ItemsListColumnWidth = GridLength.Auto;

    /// <summary>
    /// Retries at ContextIdle until a root entry is selected and the first load has finished. If
    /// the object belongs to another editor type, it switches the root list to the first entry with
    /// that UserControl and leaves itself as AutomaticInitialSelectItem, so InitialSelectItem
    /// reruns it after the new items load. If no root entry matches, nothing happens.
    /// </summary>
    public async Task OpenObject(ObjectToOpen openObject)
    {
        if (RootTreeSelectedItem == null || !controlWasLoaded)
        {
            await Dispatcher.InvokeAsync(async () => await OpenObject(openObject), DispatcherPriority.ContextIdle);
            return;
        }

        if (RootTreeSelectedItem.UserControl != openObject.UserControlToActivate)
        {
            foreach (TreeFormElement item in RootTreeFormList.Items)
            {
                if (item.UserControl == openObject.UserControlToActivate)
                {
                    AutomaticInitialSelectItem = new Action(async () => await OpenObject(openObject));
                    RootTreeSelectedItem = item;
                    break;
                }
            }
            return;
        }
        else
        {

            // Looks for the object by ID among the currently filtered and sorted rows; a match is
            // selected and scrolled into view.
            for (int i = 0; i < ItemsList.Items.Count; i++)
            {
                if (ItemsList.Items[i] is BaseHardwareClass obj && obj.ID == openObject.ID)
                {
                    AutomaticInitialSelectItem = null;
                    ItemsList.SelectedIndex = i;
                    ItemsList.ScrollIntoView(ItemsList.SelectedItem);
                    return;
                }
            }

            // No row has the ID, so it falls back to the first row, or to the empty-list path,
            // which creates a new object.
            if (ItemsList.Items.Count > 0)
            {
                ItemsList.SelectedIndex = 0;
            }
            else
                await ItemsList_SelectionChanged(new ArrayList(), new ArrayList());
        }

        AutomaticInitialSelectItem = null;
    }

    /// <summary>
    /// Once RemoveOnCloseEvent sets this, OnClousing allows closing at once, skipping the save
    /// prompt, the IClosing check and the ControlRemovedFromParent callback.
    /// </summary>
    bool MandatoryClose = false;
    public void RemoveOnCloseEvent()
    {
        MandatoryClose = true;
    }
    /// <summary>
    /// Holds the latest GetFullElement load. It starts as a completed task, so the first wait
    /// passes at once; later loads wait for it, which keeps full-element loads from overlapping.
    /// </summary>
    private Task loadInfo = Task.FromResult(0);

    /// <summary>
    /// Focuses the root list only when it is shown.
    /// </summary>
    private void TreeFormWindow_Loaded(object sender, RoutedEventArgs e)
    {
        if (this.RootTreeFormList.Visibility == Visibility.Visible)
        {
            this.RootTreeFormList.Focus();
        }

        // At ApplicationIdle, after layout has measured the column, replaces its width with the
        // absolute measured width so it no longer sizes to its content.
        Dispatcher.BeginInvoke(() =>
        {
            ItemsListColumn.Width = new GridLength(ItemsListColumn.ActualWidth);
        }, DispatcherPriority.ApplicationIdle);
    }


    /// <summary>
    /// Forwards only the added and removed items, so the same logic can also be called directly
    /// with hand-built lists.
    /// </summary>
    private async void ItemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!ItemsSortedSourceSorceCompletelySet)
            return;

        await ItemsList_SelectionChanged(e.AddedItems, e.RemovedItems);

    }

    /// <summary>
    /// Enables the editor only for contexts with ID &gt; 0; new objects with ID 0 or a negative ID
    /// show it disabled. A context that is not an IBaseClass leaves IsEnabled as it was.
    /// </summary>
    private void DataHolderScroll_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is IBaseClass && ControlContentHolder.Content is UIElement baseUI)
        {
            baseUI.IsEnabled = ((IBaseClass)e.NewValue).ID > 0;
        }
    }

    /// <summary>
    /// Clearing the selection raises SelectionChanged with no added items, which makes the
    /// selection logic build a fresh object. If nothing was selected, no event fires and the editor
    /// keeps its context.
    /// </summary>
    private void NewObjectButton_Click(object sender, RoutedEventArgs e)
    {
        ItemsList.SelectedIndex = -1;
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        if (ControlContentHolder.Content == null)
            return;

        if (this.DataHolderScroll.DataContext is not IBaseClass BaseClassCancel)
            return;

        // CancelEdit rolls back to the last committed values, and BeginEdit reopens editing so
        // later changes are tracked again.
        BaseClassCancel.CancelEdit();
        BaseClassCancel.BeginEdit();

        // int.MaxValue marks an unsaved copy made by CopyButton_Click; cancelling a copy leaves it
        // and selects the first row instead.
        if (BaseClassCancel.ID == int.MaxValue && ItemsList.Items.Count > 0)
            ItemsList.SelectedIndex = 0;


        if (ControlContentHolder.Content is ICancelForm cancelForm)
        {
            cancelForm.Cancel();
        }
    }

    /// <summary>
    /// Each QuickFilter change pushes the one-shot timer 450 ms out, so the view refreshes once,
    /// 450 ms after the last keystroke. Changes made by code, or made before the view exists, do
    /// not arm it.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.Property == QuickFilterProperty)
        {
            if (quickFilterChangedProgramatically || ItemsSortedSource?.View == null)
                return;

            timerKeyboardDelay.Change(450, Timeout.Infinite);
        }
    }

    /// <summary>
    /// Creates a copy: the current object is the source, and the New action builds a fresh
    /// destination through the selection logic. The entry's CopyAction fills the destination, which
    /// is then marked with ID int.MaxValue, and EndEdit plus BeginEdit make the copied values the
    /// committed baseline. Nothing happens unless both contexts are BaseHardwareClass.
    /// </summary>
    private void CopyButton_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataHolderScroll.DataContext is not BaseHardwareClass Source)
            return;

        NewObjectButton_Click(sender, e);

        if (this.DataHolderScroll.DataContext is not BaseHardwareClass Destination)
            return;

        RootTreeSelectedItem?.CopyAction?.Invoke(this, Source, Destination);

        Destination.ID = int.MaxValue;
        Destination.EndEdit();
        Destination.BeginEdit();

        // At ContextIdle the destination is unbound, reset to its committed state and bound again.
        // A further ContextIdle pass moves ID through 0 back to int.MaxValue, giving any ID
        // listener, such as the delete binding from DeleteButtonEnabler, two changes to react to.
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.DataHolderScroll.DataContext = null;
            Destination.CancelEdit();
            Destination.BeginEdit();
            this.DataHolderScroll.DataContext = Destination;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                Destination.ID = 0;
                Destination.ID = int.MaxValue;
            }), DispatcherPriority.ContextIdle);
        }), DispatcherPriority.ContextIdle);
    }

    /// <summary>
    /// Skips unsaved copies (ID int.MaxValue). With no CheckEnableDelete the delete goes ahead;
    /// when one is set, it must return true.
    /// </summary>
    private async void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        if (this.DataHolderScroll.DataContext is not IBaseClass cls || cls.ID == int.MaxValue)
            return;

        if ((RootTreeSelectedItem?.CheckEnableDelete == null) || (RootTreeSelectedItem.CheckEnableDelete != null && await RootTreeSelectedItem.CheckEnableDelete.Invoke(this, cls)))
            await Delete(RootTreeSelectedItem, cls);
    }

    /// <summary>
    /// Runs only when the entry has a Delete delegate and an object is given. A delete that returns
    /// false leaves the editor untouched.
    /// </summary>
    private async Task Delete(TreeFormElement treeElement, IBaseClass cls)
    {
        if (treeElement?.Delete == null || cls == null)
            return;

        if (await treeElement.Delete(this, cls))
        {
            // Rolls back and reopens editing so the deleted object no longer reports HasChanges.
            cls.CancelEdit();
            cls.BeginEdit();

            if (ControlContentHolder.Content is ICancelForm cancelForm)
            {
                cancelForm.Cancel();
            }

            if (ItemsList.Items.Count > 0)
            {
                // Posted at Background priority so the view's current item moves to the first row
                // only after earlier queued UI work on the list has run.
                _ = Dispatcher.BeginInvoke(() => ItemsSortedSource.View.MoveCurrentToFirst(), DispatcherPriority.Background);
            }

            // Runs any navigation or close left pending by a save prompt.
            CheckNextAction();
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// A failed IValidateForm check drops CloseDelegate, so a navigation or close waiting on this
    /// save is abandoned. Only an IBaseClass context with changes is saved, unless
    /// CheckHasChangesBeforSave is false. The entry's Save must return true before reselection,
    /// ISaveForm notification and CheckNextAction run. changeSelectedItem is false when the
    /// item-list prompt saves, because its CloseDelegate sets the list selection itself.
    /// </summary>
    private async Task Save(bool changeSelectedItem = true)
    {

        if (ControlContentHolder.Content is IValidateForm validateForm)
        {
            if (validateForm.Validate() == false)
            {
                CloseDelegate = null;
                return;
            }
        }


        if (this.DataHolderScroll.DataContext is not IBaseClass cls || (CheckHasChangesBeforSave && cls.HasChanges == false))
            return;


        if (RootTreeSelectedItem?.Save != null && await RootTreeSelectedItem.Save(this, cls))
        {
            if (changeSelectedItem)
            {
                // Attempted code is due to change control visibility, the selection changed doesn't apply, 
                // so we link the object to the ID. In cases where we have the main object and sub-object that relates them,
                // so if we only change the visibility and select the same ID, sub-object doesn't apply correctly. With this code
                // it works. Don't touch it.
                this.ItemsList.SelectedItem = null;
                await Dispatcher.Yield(DispatcherPriority.ApplicationIdle);
                this.ItemsList.SelectedItem = cls;
            }

            if (ControlContentHolder.Content is ISaveForm saveForm)
            {
                saveForm.Save();
            }

            // The saved object is still not selected, for example because the controller filter
            // hides it. Resetting the combo to index 0 runs ControllersList_SelectionChanged,
            // which refreshes the view, and the next line then selects the object.
            if (changeSelectedItem && ItemsList.SelectedItem == null)
            {
                ControllersListComboBox.SelectedIndex = 0;
                ItemsList.SelectedItem = cls;
            }

            if (ItemsList.SelectedItem != null)
                ItemsList.ScrollIntoView(ItemsList.SelectedItem);

            CheckNextAction();
        }
    }

    private async void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        await Save();
    }

    /// <summary>
    /// The delegate is copied and cleared before it runs, so a save triggered inside it cannot run
    /// it again. Delegate equality compares target and method, so the check matches the new
    /// Action(Close) stored by OnClousing, and the entry's ControlRemovedFromParent is called
    /// before the panel closes.
    /// </summary>
    private void CheckNextAction()
    {
        if (CloseDelegate != null)
        {
            Action tmpCloseDelegate = CloseDelegate;
            CloseDelegate = null;

            if (tmpCloseDelegate == new Action(Close))
            {
                CallWindowClosedDelegate();
            }

            tmpCloseDelegate();
        }
    }

    private void CallWindowClosedDelegate()
    {
        RootTreeSelectedItem?.ControlRemovedFromParent?.Invoke();
    }

    /// <summary>
    /// Runs the continuation left by OpenObject when there is one. Otherwise it selects the first
    /// row; with an empty list it runs the selection logic with no added items, which builds a new
    /// object for the editor.
    /// </summary>
    private async Task InitialSelectItem()
    {
        if (AutomaticInitialSelectItem != null)
        {
            AutomaticInitialSelectItem();
        }
        else
        {
            if (ItemsList.Items.Count > 0)
            {
                ItemsList.SelectedIndex = 0;
            }
            else
                await ItemsList_SelectionChanged(new ArrayList(), new ArrayList());
        }
    }

    /// <summary>
    /// Returns null for a null type. If the current editor already has the requested type it is
    /// reused with its state; otherwise the editor area is cleared, a new instance comes from the
    /// application's service provider, and button visibility is set from that instance's rights. A
    /// resolved object that is not a UserControl leaves the content empty and returns null.
    /// </summary>
    private UserControl SetActiveControl(Type controlType)
    {
        if (controlType == null)
            return null;

        UserControl FormActiveControl = null;

        if (this.ControlContentHolder.Content != null)
            FormActiveControl = this.ControlContentHolder.Content as UserControl;

        if (FormActiveControl == null || FormActiveControl.GetType() != controlType)
        {
            DeleteButtonEnabler(true);
            this.DataHolderScroll.DataContext = null;
            this.ControlContentHolder.Content = null;

            UserControl Apps = ((App)Application.Current).serviceProvider.GetService(controlType) as UserControl;
            this.ControlContentHolder.Content = Apps;
            ShowHideButtons(Apps as IUIType);
            FormActiveControl = Apps;
        }

        return FormActiveControl;

    }

    /// <summary>
    /// Passing false sets a local value, which replaces any IsEnabled binding. Passing true when
    /// the button is already enabled keeps things as they are. Otherwise IsEnabled is bound to the
    /// ID of the button's data context through EnableDeleteConverter.
    /// </summary>
    public void DeleteButtonEnabler(bool IsEnabled)
    {
        if (IsEnabled == false)
        {
            DeleteButton.IsEnabled = false;
            return;
        }
        else if (DeleteButton.IsEnabled == true)
            return;


        Binding EnableDelete = new Binding("ID");
        EnableDelete.Converter = new EnableDeleteConverter();
        DeleteButton.IsEnabled = true;
        this.DeleteButton.SetBinding(Control.IsEnabledProperty, EnableDelete);
    }

    public void RefreshItemSorting()
    {
        (ItemsSortedSource.View as ListCollectionView)?.Refresh();
    }

    /// <summary>
    /// Off the UI thread, the call is posted to the Dispatcher, and the returned task completes
    /// once it has been queued, not once the source is applied. On the UI thread it sorts the
    /// source by name and swaps it into the combo's composite collection.
    /// </summary>
    public Task SetFilterBySource<T>(ObservableCollection<T> source) where T : class
    {
        if (source == null)
            return Task.CompletedTask;

        if (!Dispatcher.CheckAccess())
            return Task.Factory.StartNew(() =>
            {
                return this.Dispatcher.BeginInvoke((async () =>
                {
                    await SetFilterBySource(source);
                }));
            });

        ContollerListSource.Source = source;

        ListCollectionView view = (ListCollectionView)ContollerListSource.View;
        view.CustomSort = new ByNameSorter();

        // Keeps only the first element of the composite collection and replaces whatever followed
        // it. Calling this twice therefore leaves two elements, not three.
        while (ControllerListCompositeCollection.Count > 1)
        {
            ControllerListCompositeCollection.RemoveAt(ControllerListCompositeCollection.Count - 1);
        }

        ControllerListCompositeCollection.Add(new CollectionContainer() { Collection = view });

        return Task.CompletedTask;
    }

    /// <summary>
    /// True while a root switch clears QuickFilter and resets the controller combo, so neither the
    /// debounce timer nor the controller handler reacts to those changes.
    /// </summary>
    bool quickFilterChangedProgramatically = false;

    /// <summary>
    /// Disarms the timer and ignores changes made by code. It waits at Input priority until the
    /// main window and this form's docking panel exist, matching the panel by name: either the
    /// WindowType name or that name followed by "__" and an index.
    /// </summary>
    private async Task RootTreeFormListChanged(SelectionChangedEventArgs e)
    {
        timerKeyboardDelay.Change(Timeout.Infinite, Timeout.Infinite);
        if (CancelSelectedChanged == true)
            return;

        IMainWindow window = this.GetMainWindow();

        if (window == null)
        {
            await Dispatcher.InvokeAsync(async () => await RootTreeFormListChanged(e), DispatcherPriority.Input);
            return;
        }
        var layout = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == ((ITreeForm)this).WindowType.ToString() || x.Name.StartsWith($"{ ((ITreeForm)this).WindowType}__"));

        if (layout == null)
        {
            await Dispatcher.InvokeAsync(async () => await RootTreeFormListChanged(e), DispatcherPriority.Input);
            return; 
        }

        // Prompts only when the root entry changed away from a loaded editor whose saved object
        // (ID > 0) has changes and asks to be saved. Without a visible Save button the answer
        // stays No, which discards the changes.
        if (e.RemovedItems.Count > 0 && ControlContentHolder.Content != null)
        {
            if (DataHolderScroll.DataContext is IBaseClass BaseToCheckSave && BaseToCheckSave.HasChanges && BaseToCheckSave.ID > 0 && BaseToCheckSave.AskForSaving())
            {
                MessageBoxResult saveChanges = MessageBoxResult.No;

                if (SaveButton.Visibility == Visibility.Visible && SaveButton.IsEnabled && SaveButton.IsEnabled)
                {
                    layout.IsActive = true;
                    saveChanges = ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Do you want to save the changes you made to database?",
                        MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                        new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                }

                switch (saveChanges)
                {
                    // Cancel puts the previous root entry back; the flag keeps that change from
                    // running this method again.
                    case MessageBoxResult.Cancel:
                        CancelSelectedChanged = true;
                        RootTreeFormList.SelectedValue = e.RemovedItems[0];
                        CancelSelectedChanged = false;
                        return;
                    // Yes also puts the previous entry back, then saves; on success
                    // CheckNextAction reselects the entry the user clicked.
                    case MessageBoxResult.Yes:
                        CancelSelectedChanged = true;
                        RootTreeFormList.SelectedValue = e.RemovedItems[0];
                        CancelSelectedChanged = false;
                        CloseDelegate = new Action(() =>
                        {
                            RootTreeFormList.SelectedValue = e.AddedItems[0];
                        });
                        await Save();
                        return;
                    case MessageBoxResult.No:
                        {
                            BaseToCheckSave.CancelEdit();

                            if (ControlContentHolder.Content is ICancelForm cancelForm)
                            {
                                cancelForm.Cancel();
                            }
                            break;
                        }
                }
            }
        }

        // A cleared root selection leaves the editor empty.
        if (e.AddedItems.Count == 0)
        {
            ControlContentHolder.Content = null;
            return;
        }

        TreeFormElement tmpRootTreeSelectedItem;

        // The entry being left is told through ControlRemovedFromParent before the new editor is
        // activated.
        if (e.RemovedItems.Count > 0)
        {
            tmpRootTreeSelectedItem = e.RemovedItems[0] as TreeFormElement;
            if (tmpRootTreeSelectedItem != null && tmpRootTreeSelectedItem.ControlRemovedFromParent != null)
            {
                tmpRootTreeSelectedItem.ControlRemovedFromParent();
            }
        }

        tmpRootTreeSelectedItem = e.AddedItems[0] as TreeFormElement;
        if (tmpRootTreeSelectedItem == null)
        {
            return;
        }

        var ControlActive = SetActiveControl(tmpRootTreeSelectedItem.UserControl);
        GalleLin.Ultra.Helpers.HelpProvider.SetTopicId(this, tmpRootTreeSelectedItem.HelpTopicId ?? string.Empty);

        // An entry without an editor type shows an empty item list.
        if (ControlActive == null)
        {
            this.ControlContentHolder.Content = null;
            ItemsSortedSource.Source = new ObservableCollection<BaseHardwareClass>();
        }


        // The rest runs at Input priority. It sets copy-button visibility, the panel caption and
        // image, and the panel name. Example: index 0 is named after WindowType alone and index 2
        // after WindowType plus "__2", which is the pattern the panel lookups match.
        await Dispatcher.BeginInvoke(async () =>
        {

            CopyButton.Visibility = tmpRootTreeSelectedItem.CopyAction == null ? Visibility.Collapsed : Visibility.Visible;

            layout.Caption = tmpRootTreeSelectedItem.WindowTitle;

            if (tmpRootTreeSelectedItem.Image != null)
            {
                layout.CaptionImage = tmpRootTreeSelectedItem.Image;
                layout.CaptionImageStyle = App.Current.Resources["CaptionImage"] as Style;
            }


            if (RootTreeFormList.SelectedIndex == 0)
                layout.Name = $"{((ITreeForm)this).WindowType.ToString()}";
            else
                layout.Name = $"{((ITreeForm)this).WindowType.ToString()}__{RootTreeFormList.SelectedIndex}";


            // Clearing the filter and resetting the combo happen under this flag; otherwise the
            // timer would fire and the controller handler would run the save prompt.
            quickFilterChangedProgramatically = true;
            QuickFilter = string.Empty;

            if (tmpRootTreeSelectedItem.FilterByMethod == null)
                FilterByMethod = FilterByController;
            else
                FilterByMethod = tmpRootTreeSelectedItem.FilterByMethod;

            // The cache is preloaded before items are fetched, so item loading can use it.
            if (tmpRootTreeSelectedItem.PreLoadCache != null)
                await tmpRootTreeSelectedItem.PreLoadCache(this);

            ControllersListComboBox.SelectedIndex = 0;
            ItemsList.SelectedItem = null;

            // The entry's GetItemsSource fills ItemsSortedSource; an entry without one gets an
            // empty list. In both cases InitialSelectItem then selects a row or builds a new
            // object.
            if (tmpRootTreeSelectedItem.GetItemsSource != null)
            {
                await tmpRootTreeSelectedItem.GetItemsSource(this);
                await InitialSelectItem();
            }
            else
            {
                ItemsSortedSource.Source = new ObservableCollection<BaseHardwareClass>();
                await InitialSelectItem();
            }

            quickFilterChangedProgramatically = false;

            //Freeze dates
            freezeDateHelper.CheckButtonEnable(this, tmpRootTreeSelectedItem);

            // From here on OpenObject stops re-queuing itself.
            controlWasLoaded = true;
        }, DispatcherPriority.Input);
    }

    private async void RootTreeFormList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        await RootTreeFormListChanged(e);
    }

    /// <summary>
    /// Disarms the timer and ignores selections set by code. The previous context gets the same
    /// three-way prompt as a root switch, except that Yes saves without reselecting, because
    /// CloseDelegate restores the clicked row. Without a prompt, or after No, the previous object's
    /// edit is committed with EndEdit. Any exception thrown here is discarded by the final catch.
    /// </summary>
    private async Task ItemsList_SelectionChanged(IList AddedItems, IList RemovedItems)
    {
        timerKeyboardDelay.Change(Timeout.Infinite, Timeout.Infinite);

        if (CancelSelectedChanged == true)
            return;

        try
        {

            if (RootTreeSelectedItem == null)
            {
                ControlContentHolder.Content = null;
                return;
            }

            if (this.DataHolderScroll.DataContext is IBaseClass BaseClassBefore)
            {
                if (BaseClassBefore.HasChanges && BaseClassBefore.ID > 0 && BaseClassBefore.AskForSaving())
                {
                    MessageBoxResult saveChanges = MessageBoxResult.No;

                    if (SaveButton.Visibility == Visibility.Visible && SaveButton.IsEnabled && SaveButton.IsEnabled)
                    {
                        IMainWindow window = this.GetMainWindow();
                        // When the main window or panel is not found, the method returns with the
                        // selection already changed and the previous object still unsaved.
                        if (window == null) return;

                        var layout = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == ((ITreeForm)this).WindowType.ToString() || x.Name.StartsWith($"{((ITreeForm)this).WindowType}__"));
                        if (layout == null) return;

                        layout.IsActive = true;
                        saveChanges = ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Do you want to save the changes you made to database?",
                               MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                               new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                               {
                                   Owner = Window.GetWindow(this),
                                   ShowActivated = true,
                                   AllowTextSelection = true,
                                   WindowStartupLocation = WindowStartupLocation.CenterOwner
                               });
                    }

                    switch (saveChanges)
                    {
                        case MessageBoxResult.Cancel:
                            CancelSelectedChanged = true;
                            this.ItemsList.SelectedValue = RemovedItems.Count == 0 ? null : RemovedItems[0];
                            CancelSelectedChanged = false;
                            return;
                        case MessageBoxResult.No:
                            BaseClassBefore.CancelEdit();

                            if (ControlContentHolder.Content is ICancelForm cancelForm)
                            {
                                cancelForm.Cancel();
                            }
                            break;
                        case MessageBoxResult.Yes:
                            CancelSelectedChanged = true;
                            this.ItemsList.SelectedValue = RemovedItems.Count == 0 ? null : RemovedItems[0];
                            CancelSelectedChanged = false;
                            CloseDelegate = new Action(() =>
                            {
                                this.ItemsList.SelectedValue = AddedItems.Count == 0 ? null : AddedItems[0];
                            });
                            await Save(false);
                            return;
                    }
                }

                BaseClassBefore.EndEdit();
            }

            // An entry without an editor stops here, leaving the previous context bound.
            if (RootTreeSelectedItem.UserControl == null)
            {
                return;
            }

            this.DataHolderScroll.DataContext = null;

            // A new object is built when nothing was added, as after New, or when the added item
            // is not of the entry's DataContextType. An IGetDataContext editor supplies it;
            // otherwise it is created from DataContextType, or is a BaseHardwareClass, then
            // initialised, given defaults by InitNewObject and committed as the edit baseline.
            if (AddedItems.Count == 0 || AddedItems[0]?.GetType() != RootTreeSelectedItem.DataContextType)
            {
                object Props;

                if (ControlContentHolder.Content is IGetDataContext)
                    Props = ((IGetDataContext)ControlContentHolder.Content).GetDataContext();
                else
                {
                    if (RootTreeSelectedItem.DataContextType != null)
                        Props = Activator.CreateInstance(RootTreeSelectedItem.DataContextType);
                    else
                        Props = new BaseHardwareClass();

                    // The cast requires the created type to derive from BaseClass; if it does not,
                    // the exception is swallowed by the catch below and the editor stays unbound.
                    BaseClass AddedItem = (BaseClass)Props;
                    AddedItem.Init();

                    RootTreeSelectedItem.InitNewObject?.Invoke(AddedItem);

                    AddedItem.EndEdit();
                    AddedItem.BeginEdit();

                    if (AddedItem.IsFullObject == false && RootTreeSelectedItem.GetFullElement != null)
                    {
                        // This loops because another call may replace loadInfo while this one
                        // waits; it only starts its own load once no earlier load is running.
                        while (!loadInfo.IsCompleted)
                            await loadInfo;
                        loadInfo = RootTreeSelectedItem.GetFullElement(this, Props as IBaseClass);
                        await loadInfo;
                    }
                }

                this.DataHolderScroll.DataContext = Props;

                if (Props is IEditableObject)
                {
                    ((IEditableObject)Props).BeginEdit();
                }

            }
            else
            {
                // Existing item: the full element is loaded first. Edit mode is begun before
                // binding, then CancelEdit and BeginEdit after binding reset the edit snapshot to
                // the values as bound.
                this.DataHolderScroll.DataContext = null;

                if (RootTreeSelectedItem.GetFullElement != null)
                {
                    while (!loadInfo.IsCompleted)
                        await loadInfo;
                    loadInfo = RootTreeSelectedItem.GetFullElement(this, AddedItems[0] as IBaseClass);
                    await loadInfo;
                }

                if (AddedItems[0] is IEditableObject)
                {
                    ((IEditableObject)AddedItems[0]).BeginEdit();
                }

                this.DataHolderScroll.DataContext = AddedItems[0];

                if (AddedItems[0] is IEditableObject)
                {
                    ((IEditableObject)AddedItems[0]).CancelEdit();
                    ((IEditableObject)AddedItems[0]).BeginEdit();
                }
            }

            //Freeze dates
            freezeDateHelper.CheckButtonEnable(this, RootTreeSelectedItem);
        }
        catch { }
    }

    /// <summary>
    /// Ignores changes made by code, and does nothing without a root entry. The prompt matches the
    /// other selection handlers; Yes restores the clicked controller through CloseDelegate after a
    /// full save.
    /// </summary>
    private async void ControllersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

        if (CancelSelectedChanged == true || quickFilterChangedProgramatically == true)
            return;

        if (RootTreeSelectedItem == null)
            return;

        IBaseClass BaseClassBefore = this.DataHolderScroll.DataContext as IBaseClass;
        if (BaseClassBefore != null)
        {
            if (BaseClassBefore.HasChanges && BaseClassBefore.ID > 0 && BaseClassBefore.AskForSaving())
            {
                MessageBoxResult saveChanges = MessageBoxResult.No;

                if (SaveButton.Visibility == Visibility.Visible && SaveButton.IsEnabled && SaveButton.IsEnabled)
                {
                    IMainWindow window = this.GetMainWindow();
                    if (window == null) return;

                    var layout = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == ((ITreeForm)this).WindowType.ToString() || x.Name.StartsWith($"{((ITreeForm)this).WindowType}__"));
                    if (layout == null) return;

                    layout.IsActive = true;

                    saveChanges = ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Do you want to save the changes you made to database?",
                           MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                           new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                           {
                               Owner = Window.GetWindow(this),
                               ShowActivated = true,
                               AllowTextSelection = true,
                               WindowStartupLocation = WindowStartupLocation.CenterOwner
                           });
                }

                switch (saveChanges)
                {
                    case MessageBoxResult.Cancel:
                        CancelSelectedChanged = true;
                        ControllersListComboBox.SelectedValue = e.RemovedItems.Count == 0 ? null : e.RemovedItems[0];
                        CancelSelectedChanged = false;
                        return;
                    case MessageBoxResult.No:
                        BaseClassBefore.CancelEdit();

                        if (ControlContentHolder.Content is ICancelForm cancelForm)
                        {
                            cancelForm.Cancel();
                        }
                        break;
                    case MessageBoxResult.Yes:
                        CancelSelectedChanged = true;
                        ControllersListComboBox.SelectedValue = e.RemovedItems.Count == 0 ? null : e.RemovedItems[0];
                        CancelSelectedChanged = false;
                        CloseDelegate = new Action(() =>
                        {
                            ControllersListComboBox.SelectedValue = e.AddedItems.Count == 0 ? null : e.AddedItems[0];
                        });
                        await Save();
                        return;
                }
            }
        }

        // The refresh re-runs FilterByMethod with the new controller; the first visible row is
        // then selected, or the selection is cleared when the list is empty.
        ItemsSortedSource?.View?.Refresh();
        if (ItemsList.Items.Count > 0)
            ItemsList.SelectedIndex = 0;
        else
            ItemsList.SelectedIndex = -1;

    }

    /// <summary>
    /// A null argument leaves that list as it is; column 0 holds the root list and column 1 the
    /// items border.
    /// </summary>
    public void ChangeListControlVisibility(Visibility? RootListVisibility = null, Visibility? DeviceListVisibility = null)
    {
        if (RootListVisibility != null)
        {
            ShowHideListControl(this.RootTreeFormList, (Visibility)RootListVisibility);
        }

        if (DeviceListVisibility != null)
        {
            ShowHideListControl(this.ItemsBorder, (Visibility)DeviceListVisibility);
        }
    }

    /// <summary>
    /// Does nothing when the visibility is unchanged. Hiding (Hidden or Collapsed) stores the
    /// column width in the column's Tag and sets the width to 0; Visible restores the Tag width if
    /// one was stored. Example: a 220 px column hidden becomes 0 with Tag 220, and shown again
    /// returns to 220.
    /// </summary>
    private void ShowHideListControl(FrameworkElement control, Visibility visibility)
    {
        int ColumnIndex = 0;
        if (control == ItemsBorder)
            ColumnIndex = 1;

        if (control.Visibility != visibility)
        {
            control.Visibility = visibility;

            if (visibility == Visibility.Visible)
            {
                GridLength previousWidth;

                var columnTag = RootContentGrid.ColumnDefinitions[ColumnIndex].Tag;
                if (columnTag is GridLength)
                {
                    previousWidth = (GridLength)columnTag;
                    RootContentGrid.ColumnDefinitions[ColumnIndex].Width = previousWidth;
                }
            }
            else
            {
                RootContentGrid.ColumnDefinitions[ColumnIndex].Tag = RootContentGrid.ColumnDefinitions[ColumnIndex].Width;
                RootContentGrid.ColumnDefinitions[ColumnIndex].Width = new GridLength(0);
            }
        }
    }

    /// <summary>
    /// Captures the items border's visibility and column-1 width, then applies the new visibility;
    /// Hidden and Collapsed set the width to 0. For Visible, only an absolute width above 160 is
    /// kept, and anything else becomes Auto. Example: 120 px becomes Auto, 200 px stays, and a star
    /// width becomes Auto. RestoreFormState puts back the exact captured values.
    /// </summary>
    public TreeFormState SaveAndSetFormState(Visibility visibility)
    {
        var formState = new TreeFormState();
        formState.ItemsVisibility = ItemsBorder.Visibility;
        formState.ItemsWidth = RootContentGrid.ColumnDefinitions[1].Width;

        ItemsBorder.Visibility = visibility;

        switch (visibility)
        {
            case Visibility.Hidden:
            case Visibility.Collapsed:
                {
                    RootContentGrid.ColumnDefinitions[1].Width = new GridLength(0);
                    break;
                }
            default:
                {
                    var currentWidth = RootContentGrid.ColumnDefinitions[1].Width;
                    if (!currentWidth.IsAbsolute || !(currentWidth.Value > 160))
                        RootContentGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
                    break;
                }
        }

        return formState;

    }

    public void RestoreFormState(TreeFormState formState)
    {
        ItemsBorder.Visibility = formState.ItemsVisibility;
        RootContentGrid.ColumnDefinitions[1].Width = formState.ItemsWidth;
    }
    /// <summary>
    /// Returns true to veto closing. Without the main window or docking panel, it returns false and
    /// allows the close without saving.
    /// </summary>
    public async Task<bool> OnClousing()
    {
        if (MandatoryClose)
            return false;

        if (this.DataHolderScroll.DataContext is IBaseClass BaseClassBefore)
        {
            if (BaseClassBefore.HasChanges && BaseClassBefore.ID > 0 && BaseClassBefore.AskForSaving())
            {
                MessageBoxResult saveChanges = MessageBoxResult.No;

                if (SaveButton.Visibility == Visibility.Visible && SaveButton.IsEnabled && SaveButton.IsEnabled)
                {
                    IMainWindow window = this.GetMainWindow();
                    if (window == null) return false;

                    var layout = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == ((ITreeForm)this).WindowType.ToString() || x.Name.StartsWith($"{((ITreeForm)this).WindowType}__"));
                    if (layout == null) return false;

                    layout.IsActive = true;
                    saveChanges = ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Do you want to save the changes you made to database?", MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                           new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                           {
                               Owner = Window.GetWindow(this),
                               ShowActivated = true,
                               AllowTextSelection = true,
                               WindowStartupLocation = WindowStartupLocation.CenterOwner
                           });
                }

                switch (saveChanges)
                {
                    // Cancel keeps the panel open.
                    case MessageBoxResult.Cancel:
                        return true;

                    // Yes saves with Close as the follow-up, so a successful save closes the panel
                    // through CheckNextAction. If the object still has changes afterwards, because
                    // the save was skipped, rejected or failed validation, the close is vetoed.
                    case MessageBoxResult.Yes:
                        CloseDelegate = new Action(Close);
                        await Save();
                        if (BaseClassBefore.HasChanges)
                            return true;
                        break;
                    case MessageBoxResult.No:
                        {
                            BaseClassBefore.CancelEdit();

                            if (ControlContentHolder.Content is ICancelForm cancelForm)
                            {
                                cancelForm.Cancel();
                            }
                            break;
                        }
                }
            }
        }

        // The editor can still veto through IClosing by setting Cancel on the event args.
        if (ControlContentHolder.Content is IClosing closingControl)
        {
            var e = new CancelEventArgs();
            await closingControl.OnClosing(e);
            if (e.Cancel)
                return true;
        }

        // The root entry is told its control is being removed just before closing is allowed.
        CallWindowClosedDelegate();
        return false;
    }

    /// <summary>
    /// Closes this form's docking panel through the dock controller, found by the same WindowType
    /// name match; it does nothing when the main window or the panel cannot be found.
    /// </summary>
    private void Close()
    {
        IMainWindow window = this.GetMainWindow();
        if (window == null) return;

        var layout = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == ((ITreeForm)this).WindowType.ToString() || x.Name.StartsWith($"{((ITreeForm)this).WindowType}__"));
        if (layout == null) return;

        window.DockManager.DockController.Close(layout);
    }
}
