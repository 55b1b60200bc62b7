/*
 * WPF control that lets an operator pick a device type, a device and a command, and keeps that
 * choice in sync with a HotCommand taken from the DataContext. When the DataContext changes,
 * setDataTask loads the devices of the command's type, selects the matching device and sets the
 * command on CurrentCommand. User edits on CurrentCommand go through
 * CurrentCommand_PropertyChanged, which reloads devices or re-filters commands and writes the
 * result back into hotCommand. Outside changes to the HotCommand call setDataTask again. The
 * myChangesStarted flag stops the two handlers from echoing each other, and taskQueue makes each
 * async load wait for the one before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Common;

namespace GalleLin.Ultra.Controls;

/// <summary>
/// Interaction logic for OperatorCommand.xaml
/// </summary>
public partial class OperatorCommand : UserControl
{
    /// <summary>
    /// Controller whose devices DeviceFilter keeps; an ID of 0 (allControllers) means no controller
    /// filtering, and any change refreshes the device view in OnPropertyChanged.
    /// </summary>
    public static readonly DependencyProperty FilterByControllerProperty = DependencyProperty.Register(
        @"FilterByController", typeof(BaseHardwareClassOperatorCommand), typeof(OperatorCommand),
        new PropertyMetadata());

    /// <summary>
    /// Defaults to true; CommandFilter hides advanced MD and Lock commands only when this and
    /// AdvancedCommandAvailable are both false.
    /// </summary>
    public static readonly DependencyProperty AllowAdvancedCommandsProperty = DependencyProperty.Register(
        @"AllowAdvancedCommands", typeof(bool), typeof(OperatorCommand), new PropertyMetadata(true));

    /// <summary>
    /// Placeholder entry with ID 0, added first to Controllers; Cancel and each new HotCommand
    /// DataContext reset FilterByController to it.
    /// </summary>
    private readonly BaseHardwareClassOperatorCommand allControllers;

    public ObservableCollection<BaseHardwareClassOperatorCommand> Controllers;

    /// <summary>
    /// Lock registered for Controllers, so the ContinueWith in WindowControl_Loaded can append to
    /// it while bound views read it.
    /// </summary>
    private readonly object _controllersCollectionLock;

    private readonly IOperatorCommandHelper operatorCommandHelper;
    public ObservableCollection<BaseHardwareClassOperatorCommand> Devices;

    private ITreeForm parentWindow;

    /// <summary>
    /// True only when the operator's rights list exists and has no View entry for the
    /// AdministrateOperatorCommands page; false in design mode or when rights are null.
    /// </summary>
    private bool AdvancedCommandAvailable;
    /// <summary>
    /// Guard flag: while true, both property-changed handlers return at once, so updates made in
    /// code do not loop back. It starts true and stays so until setDataTask or
    /// CurrentCommand_PropertyChanged clears it.
    /// </summary>
    private bool myChangesStarted;
    /// <summary>
    /// Device types already fetched into the shared Devices list, so LoadSelectedDevices asks the
    /// helper for each type once and DeviceFilter narrows the list afterwards.
    /// </summary>
    private List<GlobalHardwareType> LoadedTypes;

    private ObservableCollection<OperatorCommandView> commands;
    private ListCollectionView DevicesSourceView;

    /// <summary>
    /// Last started async load; starts completed so the first await returns at once.
    /// </summary>
    private Task taskQueue = Task.FromResult(0);
    /// <summary>
    /// Target of write-backs until a HotCommand DataContext replaces it.
    /// </summary>
    private HotCommand hotCommand = new() { Name = @"Empty command" };
    private bool hotCommandSubscribed = false;
    /// <summary>
    /// Set once setDataTask has finished, so WindowControl_Loaded knows it must re-attach handlers
    /// that Unloaded removed.
    /// </summary>
    private bool DataTaskWasSet = false;

    public OperatorCommand(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper)
    {
        myChangesStarted = true;

        CommandsSource = new CollectionViewSource();
        LoadedTypes = new List<GlobalHardwareType>();
        Devices = new ObservableCollection<BaseHardwareClassOperatorCommand>();
        CurrentCommand = new CommandInfo();
        DeviceTypeSource = new CollectionViewSource();
        DevicesSource = new CollectionViewSource();
        ControllersSource = new CollectionViewSource();

        _controllersCollectionLock = new object();

        Controllers = new ObservableCollection<BaseHardwareClassOperatorCommand>();
        BindingOperations.EnableCollectionSynchronization(Controllers, _controllersCollectionLock);

        allControllers = new BaseHardwareClassOperatorCommand(new BaseHardwareClass
        {
            ID = 0,
            Name = @"All controllers",
            TenantID = 0,
            ObjectType = ObjectType.Undefined
        }, GlobalHardwareType.Controllers, ObjectType.Undefined, 0);
        Controllers.Add(allControllers);
        // Handler is not attached yet and myChangesStarted is true, so this initial type raises
        // nothing that reloads devices.
        CurrentCommand.DeviceType = GlobalHardwareType.Controllers;
        commands = new ObservableCollection<OperatorCommandView>();
        DevicesSource.Source = Devices;
        DevicesSourceView = (ListCollectionView)DevicesSource.View;

        // Skips globalData access in the designer, so filters, sorts and the CurrentCommand
        // handler exist only at run time.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            AdvancedCommandAvailable = globalData.OperatorRights?.OperatorRights is { } an &&
                                       !an.Any(x => x.Page == UIInterface.AdministrateOperatorCommands &&
                                                    x.Right == Rights.View);
            // Distinct (hardware type, name) pairs except User, plus an extra Groups entry that
            // has no commands of its own.
            var DeviceTypesList = globalData.OperatorCommands.Where(t => t.HardwareType != GlobalHardwareType.User)
                .Select(t => new Tuple<GlobalHardwareType, string>(t.HardwareType, t.HardwareName)).Distinct().ToList();
            DeviceTypesList.Add(new Tuple<GlobalHardwareType, string>(GlobalHardwareType.Groups, @"Groups"));
            DeviceTypeSource.Source = DeviceTypesList;
            foreach (var t in globalData.OperatorCommands.Select(t =>
                         new OperatorCommandView(t.HardwareType, t.ObjectType, t.Command, t.CommandName, false)))
                commands.Add(t);

            // Second set of entries marked as group commands with ObjectType.OperatorCommand,
            // keyed by hardware type; Distinct drops repeats that OperatorCommandView treats as
            // equal.
            foreach (var t in globalData.OperatorCommands.Select(t =>
                         new OperatorCommandView(t.HardwareType, ObjectType.OperatorCommand, t.Command, t.CommandName,
                             true)).Distinct()) commands.Add(t);

            CommandsSource.Source = commands;
            var commandView = (ListCollectionView)CommandsSource.View;
            commandView.SortDescriptions.Add(new SortDescription { PropertyName = @"Name" });
            commandView.Filter = CommandFilter;

            DevicesSourceView.CustomSort = new DeviceSorter();
            DevicesSourceView.Filter = DeviceFilter;

            ControllersSource.Source = Controllers;
            ((ListCollectionView)ControllersSource.View).CustomSort = new DeviceSorter();

            // Attached here but inert until myChangesStarted is cleared.
            CurrentCommand.PropertyChanged += CurrentCommand_PropertyChanged;
        }

        this.operatorCommandHelper = operatorCommandHelper;


        InitializeComponent();
    }


    public bool LoadDevicesOnLoad { get; set; }

    private ILongTask LongTask { get; set; }
    public CommandInfo CurrentCommand { get; set; }
    public CollectionViewSource CommandsSource { get; set; }
    public CollectionViewSource DeviceTypeSource { get; set; }

    public CollectionViewSource DevicesSource { get; set; }

    public CollectionViewSource ControllersSource { get; set; }

    public BaseHardwareClassOperatorCommand FilterByController
    {
        get => (BaseHardwareClassOperatorCommand)GetValue(FilterByControllerProperty);
        set => SetValue(FilterByControllerProperty, value);
    }

    public bool AllowAdvancedCommands
    {
        get => (bool)GetValue(AllowAdvancedCommandsProperty);
        set => SetValue(AllowAdvancedCommandsProperty, value);
    }

    private async void CurrentCommand_PropertyChanged(
        object sender, PropertyChangedEventArgs e)
    {
        if (myChangesStarted || hotCommand == null) return;

        myChangesStarted = true;

        if (e.PropertyName == @"DeviceType")
        {
            // Controller choice only applies to on-controller device types; DeviceFilter ignores
            // FilterByController while the list is disabled.
            ControllerList.IsEnabled = CurrentCommand.DeviceType != GlobalHardwareType.Camera &&
                                       CurrentCommand.DeviceType != GlobalHardwareType.Groups &&
                                       CurrentCommand.DeviceType != GlobalHardwareType.Controllers;

            // Waits for any running load, then starts and awaits the new one, so two device
            // fetches never run at once.
            await taskQueue;
            taskQueue = LoadSelectedDevices();
            await taskQueue;

            DevicesSourceView?.Refresh();
        }
        else if (e.PropertyName == @"SelectedObject")
        {
            // New device: re-filter commands for it and take the first visible one, or None when
            // nothing fits.
            var commandView = (ListCollectionView)CommandsSource.View;
            commandView.Refresh();
            CurrentCommand.OperatorCommand = commandView.Count > 0
                ? ((OperatorCommandView)commandView.GetItemAt(0)).HardwareCommand
                : HardwareCommands.None;
        }

        // Write-back into the HotCommand; myChangesStarted is still true, so
        // HotCommand_PropertyChanged ignores the changes this raises.
        hotCommand.CommandID = CurrentCommand.OperatorCommand;
        if (CurrentCommand.SelectedObject != null)
        {
            hotCommand.GlobalHardwareTypeID = CurrentCommand.SelectedObject.GlobalHardwareType;
            hotCommand.ObjectType = CurrentCommand.SelectedObject.ObjectType;
            hotCommand.ObjectID = CurrentCommand.SelectedObject.BaseHardwareClass.ID;
            hotCommand.TenantID = CurrentCommand.SelectedObject.BaseHardwareClass.TenantID;
        }
        else
        {
            // No device selected: the HotCommand's target fields are reset to empty values.
            hotCommand.ObjectID = 0;
            hotCommand.ObjectType = ObjectType.Undefined;
            hotCommand.GlobalHardwareTypeID = GlobalHardwareType.Undefined;
            hotCommand.TenantID = 0;
        }

        myChangesStarted = false;
    }


    /// <summary>
    /// Shows a command only if it fits the selected object. Example: a selected Group with
    /// GroupType Lock shows group commands whose hardware type is Lock; any other object shows
    /// non-group commands with the same ObjectType. With no selection nothing is shown.
    /// </summary>
    private bool CommandFilter(object o)
    {
        var res = false;
        if (!(o is OperatorCommandView ocv) || CurrentCommand.SelectedObject == null)
            return false;
        var obj = GlobalHardwareType.Undefined;
        if (CurrentCommand.SelectedObject.ObjectType == ObjectType.OperatorCommand &&
            CurrentCommand.SelectedObject.BaseHardwareClass is Group selectedGroup)
        {
            obj = selectedGroup.GroupType;
            res = obj == ocv.GlobalHardwareType && ocv.IsGroupCommand;
        }
        else
        {
            res = CurrentCommand.SelectedObject.ObjectType == ocv.ObjectType && !ocv.IsGroupCommand;
            obj = CurrentCommand.SelectedObject.ObjectType.ObjectType2GlobalHardwareType();
        }

        // Advanced commands for MD and Lock targets are hidden unless one of the two permission
        // flags allows them.
        if (!AllowAdvancedCommands && !AdvancedCommandAvailable && (obj == GlobalHardwareType.MD ||
                                                                    obj == GlobalHardwareType.Lock) &&
            ocv.HardwareCommand.IsAdvancedCommand())
            return false;

        return res;
    }


    /// <summary>
    /// Keeps devices of the current DeviceType. When the controller list is enabled and a real
    /// controller is chosen, a device must also have that ControllerID and the same hardware type
    /// number; devices not on a controller compare as ID 0 and are dropped.
    /// </summary>
    private bool DeviceFilter(object o)
    {
        if (!(o is BaseHardwareClassOperatorCommand bhcoc))
            return false;

        var hwc = bhcoc.BaseHardwareClass as BaseHardwareOnControllerClass;

        if (ControllerList.IsEnabled && FilterByController.BaseHardwareClass.ID > 0)
            if (FilterByController.BaseHardwareClass.ID != (hwc?.ControllerID ?? 0) ||
                (int)FilterByController.BaseHardwareClass.HardwareType != (int?)hwc?.HardwareType)
                return false;


        return bhcoc.GlobalHardwareType == CurrentCommand.DeviceType;
    }

    /// <summary>
    /// After FilterByController changes, the device list is re-filtered; if the selector then has
    /// no selection, SelectedObject is cleared so the command list does not target a hidden device.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property != FilterByControllerProperty) return;
        DevicesSourceView?.Refresh();

        if (DeviceNameList?.SelectedIndex == -1)
            CurrentCommand.SelectedObject = null;
    }


    /// <summary>
    /// Finds the long-task host first: the cached one, else the parent ITreeForm (cached), else a
    /// LocalLongTaskHelper used for this call only.
    /// </summary>
    private async Task LoadSelectedDevices()
    {
        var normalize = LongTask;
        if (normalize == null)
        {
            parentWindow = this.FindParent<ITreeForm>();
            if (parentWindow != null)
                LongTask = normalize = parentWindow;
            else
                normalize = new LocalLongTaskHelper();
        }


        // Undefined type loads nothing and leaves the selection as it is.
        if (CurrentCommand.DeviceType == GlobalHardwareType.Undefined) return;

        if (!LoadedTypes.Contains(CurrentCommand.DeviceType))
        {
            var devices = await operatorCommandHelper.GetDevices(CurrentCommand.DeviceType, parentWindow, normalize);

            foreach (var deviceCommand in devices)
                Devices.Add(deviceCommand);


            LoadedTypes.Add(CurrentCommand.DeviceType);
        }

        DevicesSourceView?.Refresh();

        // Selects the first visible device, or null, then re-filters commands for it.
        CurrentCommand.SelectedObject = (DevicesSourceView?.Count ?? 0) > 0
            ? DevicesSourceView.GetItemAt(0) as BaseHardwareClassOperatorCommand
            : null;

        var commandView = (ListCollectionView)CommandsSource.View;
        commandView.Refresh();

        // With no matching command, OperatorCommand keeps its previous value.
        if (commandView.Count > 0) CurrentCommand.OperatorCommand = ((OperatorCommandView)commandView.GetItemAt(0)).HardwareCommand;
    }

    /// <summary>
    /// Pushes both selectors' values to their sources so validation errors show, updating the
    /// second even if the first failed. If the DataContext is a BaseHardwareClass and both passed,
    /// it takes the selected device's TenantID, keeping its own when no device is selected.
    /// </summary>
    public bool Validate()
    {
        var flag = true;
        var deviceNameListExpression = DeviceNameList.GetBindingExpression(Selector.SelectedValueProperty);
        deviceNameListExpression.UpdateSource();

        if (deviceNameListExpression.HasError)
            flag = false;

        var commandListExpression = CommandList.GetBindingExpression(Selector.SelectedValueProperty);
        commandListExpression.UpdateSource();
        if (commandListExpression.HasError)
            flag = false;


        if (!(DataContext is BaseHardwareClass editObj)) return flag;
        if (!flag) return false;

        var tenantId = (DeviceNameList.SelectedValue as BaseHardwareClassOperatorCommand)?.TenantID ??
                       editObj.TenantID;
        editObj.TenantID = tenantId;

        return true;
    }


    /// <summary>
    /// Moves the subscription from the old HotCommand to the new one through setDataTask, then sets
    /// controller-list enablement from the command's type and resets the controller filter, which
    /// refreshes the devices.
    /// </summary>
    private async void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is HotCommand old && hotCommandSubscribed)
        {
            old.PropertyChanged -= HotCommand_PropertyChanged;
            hotCommandSubscribed = false;
        }

        if (e.NewValue is HotCommand hotCommand)
        {
            taskQueue = setDataTask(hotCommand);
            await taskQueue;
            ControllerList.IsEnabled = hotCommand.GlobalHardwareTypeID is not GlobalHardwareType.Camera &&
                                       hotCommand.GlobalHardwareTypeID is not GlobalHardwareType.Groups &&
                                       hotCommand.GlobalHardwareTypeID is not GlobalHardwareType.Controllers;
            FilterByController = allControllers;
        }
    }

    /// <summary>
    /// Loads the given command into the controls. localCall is true when re-syncing the current
    /// hotCommand, so the subscription is kept. It waits for earlier loads, sets the guard and
    /// detaches the CurrentCommand handler so none of the assignments below reach the HotCommand.
    /// Then it loads devices for the command's type, selects the device matching ObjectType and ID
    /// (null if absent) and sets the command. Last, it clears the guard and re-attaches the
    /// handler.
    /// </summary>
    private async Task setDataTask(HotCommand cmd, bool localCall = false)
    {
        await taskQueue;
        myChangesStarted = true;


        CurrentCommand.PropertyChanged -= CurrentCommand_PropertyChanged;


        if (!localCall && hotCommandSubscribed)
        {
            if (hotCommand != null)
            {
                hotCommand.PropertyChanged -= HotCommand_PropertyChanged;
                hotCommandSubscribed = false;
            }
        }

        if (!localCall)
        {
            hotCommand = cmd;
            hotCommand.PropertyChanged += HotCommand_PropertyChanged;
            hotCommandSubscribed = true;
        }

        // Assigning DeviceType does not load devices by itself because the handler is detached;
        // the explicit call below does.
        CurrentCommand.DeviceType = cmd.GlobalHardwareTypeID;
        await LoadSelectedDevices();

        var newDev = Devices.FirstOrDefault(x => x.BaseHardwareClass.ObjectType == cmd.ObjectType &&
                                                 x.BaseHardwareClass.ID == cmd.ObjectID);
        CurrentCommand.SelectedObject = newDev;

        var commandView = (ListCollectionView)CommandsSource.View;
        commandView.Refresh();

        CurrentCommand.OperatorCommand = HardwareCommands.None;

        CurrentCommand.OperatorCommand = cmd.CommandID;

        myChangesStarted = false;

        CurrentCommand.PropertyChanged += CurrentCommand_PropertyChanged;

        DataTaskWasSet = true;
    }

    /// <summary>
    /// Re-syncs the controls when the HotCommand's command, object or type changes from outside;
    /// other properties are ignored.
    /// </summary>
    private async void HotCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (myChangesStarted) return;

        if (e.PropertyName == @"CommandID" ||
            e.PropertyName == @"ObjectID" ||
            e.PropertyName == @"GlobalHardwareTypeID")
            await setDataTask(hotCommand, true);
    }

    /// <summary>
    /// Detaches both handlers so the bound objects hold no reference back to this control;
    /// WindowControl_Loaded re-attaches them if data was set.
    /// </summary>
    private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
    {
        if (DesignerProperties.GetIsInDesignMode(this)) return;


        if (hotCommandSubscribed)
            if (hotCommand != null)
            {
                hotCommand.PropertyChanged -= HotCommand_PropertyChanged;
                hotCommandSubscribed = false;
            }

        CurrentCommand.PropertyChanged -= CurrentCommand_PropertyChanged;
    }

    /// <summary>
    /// Requires an ITreeForm parent and throws otherwise. Controllers holding only the placeholder
    /// means the controller list was never fetched, so it is fetched once and queued in taskQueue.
    /// </summary>
    private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (DesignerProperties.GetIsInDesignMode(this)) return;

        parentWindow = this.FindParent<ITreeForm>();
        if (parentWindow == null)
            throw new Exception(@"Parent Window not inherit ITreeForm interface");

        await taskQueue;

        LongTask = parentWindow;

        if (Controllers.Count == 1)
            taskQueue = operatorCommandHelper.GetDevices(GlobalHardwareType.Controllers, parentWindow, parentWindow)
                .ContinueWith(r =>
                {
                    // Reading Result rethrows as AggregateException if the fetch failed.
                    foreach (var baseHardwareClassOperatorCommand in r.Result)
                        Controllers.Add(baseHardwareClassOperatorCommand);
                });

        // Device loading is queued after the controller fetch so the two never overlap.
        if (LoadDevicesOnLoad)
        {
            await taskQueue;
            taskQueue = LoadSelectedDevices();
        }

        await taskQueue;

        // Restores the subscriptions removed in Unloaded, only after setDataTask has run once.
        if (DataTaskWasSet)
        {
            if (hotCommand != null && !hotCommandSubscribed)
            {
                hotCommand.PropertyChanged += HotCommand_PropertyChanged;
                hotCommandSubscribed = true;
            }

            CurrentCommand.PropertyChanged += CurrentCommand_PropertyChanged;
        }
    }

    /// <summary>
    /// Resets the controller filter, reverts edits on the HotCommand and starts a new edit session,
    /// then re-syncs the controls with the restored values without changing the subscription.
    /// </summary>
    public void Cancel()
    {
        FilterByController = allControllers;
        if (DataContext is HotCommand hc && hc != null)
        {
            hc.CancelEdit();
            hc.BeginEdit();
            Dispatcher.Invoke(async () => { await setDataTask(hc, true); });
        }
    }

    private enum LongTaskType
    {
        LoadDevices
    }
}
