/*
 * Provides the editor for a grouped schedule held in DataContext, where the user picks a device
 * type, start and end commands and the devices the schedule acts on, then checks the result before
 * it is saved. A new DataContext or a Cancel runs SetData, which works out the device type from
 * the schedule, syncs the view model and loads the matching devices through LoadDevices.
 * LoadDevices puts one device collection behind both Level1Source and AssignedSource, and two
 * complementary filters split it into available and assigned lists. The add and remove handlers
 * edit StartSchedule.ScheduleDevices and then refresh both views. The myChangesStarted flag stops
 * the view-model handler from reacting to changes this code makes itself, and taskQueue keeps
 * SetData runs from overlapping.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using ScheduleDevice = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask.ScheduleDevice;
using GalleLin.Common;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CommonExtentions = GalleLin.Ultra.Extentions.ContentExtention;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.ViewModels.Settings;
using GalleLin.Ultra.Converters;


namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Interaction logic for GroupSchedules.xaml
    /// </summary>
    public partial class GroupSchedules : UserControl, ICancelForm, IValidateForm, IUIType
    {
        private readonly GlobalData globalData;
        private readonly IOperatorCommandHelper operatorCommandHelper;
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Changing this value refreshes only the available-devices view (see OnPropertyChanged),
        /// where DeviceFilter matches it case-insensitively against NameWithParent.
        /// </summary>
        public static readonly DependencyProperty QuickFilterValueProperty = DependencyProperty.Register(
            nameof(QuickFilterValue),
            typeof(string),
            typeof(GroupSchedules),
            new PropertyMetadata(""));


        /// <summary>
        /// Re-entrancy guard: while true, ViewModel_PropertyChanged ignores view-model changes, so
        /// property sets made by SetData or by the handler itself don't start another reload.
        /// </summary>
        private bool myChangesStarted;
        /// <summary>
        /// Border brush of the available list when no controller filter is active; it is captured
        /// once, just after the list is created.
        /// </summary>
        private Brush defaultBrush;
        private Brush filterBrush;
        /// <summary>
        /// A single command collection backs both StartCommandsSource and EndCommandsSource, so the
        /// start and end lists filter and refresh the same items through separate views.
        /// </summary>
        public ObservableCollection<OperatorCommand> commands;
        /// <summary>
        /// Per-control caches filled lazily by the Load_* methods, so each hardware category is
        /// fetched at most once while this control lives.
        /// </summary>
        private ObservableCollection<BaseHardwareClass>? controllers;
        private ObservableCollection<BaseHardwareClass>? doors;
        private ObservableCollection<BaseHardwareClass>? elevators;
        private ObservableCollection<BaseHardwareClass>? readers;
        private ObservableCollection<BaseHardwareClass>? inputs;
        private ObservableCollection<BaseHardwareClass>? outputs;
        private ObservableCollection<BaseHardwareClass>? floors;
        /// <summary>
        /// The last SetData task. Each new SetData awaits it first, so loads run one after another.
        /// It starts as a completed task.
        /// </summary>
        private Task taskQueue;

        public string QuickFilterValue
        {
            get => (string)GetValue(QuickFilterValueProperty);
            set => SetValue(QuickFilterValueProperty, value);
        }
        /// <summary>
        /// An ID of 0 means no controller filter. Any positive ID limits on-controller devices to
        /// that controller and changes the list border.
        /// </summary>
        public BaseHardwareClass BaseFilterByController { get; set; }
        public LongTaskHelper LongTask { get; private set; }

        public ObservableCollection<OperatorCommandDeviceType> DeviceTypes { get; private set; }
        public CollectionViewSource StartCommandsSource { get; set; }
        public CollectionViewSource EndCommandsSource { get; set; }
        public CollectionViewSource TenantListSource { get; set; }
        /// <summary>
        /// Shown only when the license has an optional feature that is both Badging and enabled. In
        /// every other case, including no features, it is collapsed.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Badging))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        public CollectionViewSource Level1Source { get; set; }
        public CollectionViewSource AssignedSource { get; set; }
        public GroupedScheduleView CurrentViewModel { get; private set; }

        public UIInterface UIType => UIInterface.GroupSchedule;

        public GroupSchedules(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            this.operatorCommandHelper = operatorCommandHelper;
            this.serviceProvider = serviceProvider;
            // A fixed blue border marks the available list while a controller filter is in effect.
            this.filterBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 50, 200));
            this.BaseFilterByController = new BaseHardwareClass { ID = 0, ObjectType = ObjectType.None };
            // Seeds the queue with an already completed task so the first SetData doesn't wait.
            this.taskQueue = Task.FromResult(0);
            this.myChangesStarted = false;
            this.CurrentViewModel = new GroupedScheduleView();
            this.commands = [];
            this.Level1Source = new CollectionViewSource();
            this.AssignedSource = new CollectionViewSource();
            this.DeviceTypes = [];
            this.LongTask = new LongTaskHelper();
            this.StartCommandsSource = new CollectionViewSource { Source = this.commands };
            this.EndCommandsSource = new CollectionViewSource { Source = this.commands };
            this.TenantListSource = new CollectionViewSource();
            InitializeComponent();
            // Must come after InitializeComponent, because AvailableDevicesList is assigned there.
            // The brush is cloned so later BorderBrush swaps don't affect the stored default.
            this.defaultBrush = this.AvailableDevicesList.BorderBrush.Clone();
            // Device type and command selections made through the view model reach the schedule
            // only through this subscription.
            this.CurrentViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }


        /// <summary>
        /// Reacts to user edits on the view model. The guard is raised before the await, so the
        /// command sets below don't re-enter this handler through the StartCommand or EndCommand
        /// cases. Because of the earlier return, condition is always false here, so the guard is
        /// cleared at the end.
        /// </summary>
        private async void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (myChangesStarted)
            {
                return;
            }
            var condition = myChangesStarted;
            myChangesStarted = true;
            if (DataContext is not GroupedSchedule schedule)
            {
                return;
            }
            switch (e.PropertyName)
            {
                // A new device type changes which commands apply, whether the controller filter is
                // allowed, and which devices can be picked. All of these are recomputed before the
                // device list reloads.
                case "DeviceType":
                    ((ListCollectionView)StartCommandsSource.View).Refresh();
                    ((ListCollectionView)EndCommandsSource.View).Refresh();
                    this.FilterByController.IsEnabled = FilterByControllerIsEnabled();
                    if (this.FilterByController.IsEnabled && this.BaseFilterByController.ID > 0)
                    {
                        this.AvailableDevicesList.BorderBrush = this.filterBrush;
                    }
                    else
                    {
                        this.AvailableDevicesList.BorderBrush = this.defaultBrush;
                    }
                    // The reload replaces both sources with the new category's collection, so the
                    // views are rebuilt before the old assignment is cleared.
                    await LoadDevices();
                    // Devices chosen for the old type don't belong to the new one, so the
                    // assignment is emptied.
                    schedule.StartSchedule.ScheduleDevices.Clear();
                    // Uses the first command whose HardwareType equals the new type's GroupType.
                    // If none matches, both schedule and view model get a blank OperatorCommand
                    // rather than null.
                    var start = commands.FirstOrDefault(x => x.HardwareType == CurrentViewModel.DeviceType?.GroupType);
                    CurrentViewModel.EndCommand = CurrentViewModel.StartCommand =
                        schedule.EndCommand =
                        schedule.StartCommand = start ?? new OperatorCommand();
                    break;
                case "StartCommand":
                    schedule.StartCommand = CurrentViewModel.StartCommand;
                    break;
                case "EndCommand":
                    schedule.EndCommand = CurrentViewModel.EndCommand;
                    break;
            }
            myChangesStarted = condition;
        }

        /// <summary>
        /// The controller filter is off for group device types and for the Controllers hardware
        /// type, since those items aren't filtered by owning controller. A null DeviceType leaves
        /// it on.
        /// </summary>
        bool FilterByControllerIsEnabled()
        {
            return !(CurrentViewModel.DeviceType?.ObjectType == ObjectType.Group ||
            CurrentViewModel.DeviceType?.GroupType == GlobalHardwareType.Controllers);
        }
        /// <summary>
        /// Needs the enclosing ITreeForm to fetch data. If the control is not yet under one, the
        /// retry is queued at ContextIdle priority and tried again until a parent is found.
        /// </summary>
        private async Task LoadDevices()
        {
            var win = CommonExtentions.FindParent<ITreeForm>(this);
            if (win == null)
            {
                await this.Dispatcher.InvokeAsync(async () =>
                {
                    await LoadDevices();
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                return;
            }
            // Detaching both sources first leaves the lists empty while the new data loads.
            Level1Source.Source = null;
            AssignedSource.Source = null;

            await LoadDevices(win);

            // Re-runs both filters against the current schedule devices after the sources and
            // filters are set.
            RefreshDevices();
        }

        /// <summary>
        /// Both views are refreshed together because one filter shows exactly the items the other
        /// hides. If only one refreshed, a device could appear in both lists or in neither.
        /// </summary>
        private void RefreshDevices()
        {
            if (Level1Source.View is ListCollectionView view)
                view.Refresh();
            if (AssignedSource.View is ListCollectionView assignedView)
                assignedView.Refresh();
        }

        /// <summary>
        /// Returns the cached collection when there is one, otherwise fetches with the allowed
        /// hardware types and keeps the result. The other Load_* methods follow the same pattern
        /// for their categories.
        /// </summary>
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Controllers(ITreeForm win)
        {
            this.controllers = this.controllers ?? await this.operatorCommandHelper.Load_Controllers(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.controllers;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Doors(ITreeForm win)
        {
            this.doors = this.doors ?? await this.operatorCommandHelper.Load_Doors(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.doors;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Elevators(ITreeForm win)
        {
            this.elevators = this.elevators ?? await this.operatorCommandHelper.Load_Elevators(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.elevators;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Readers(ITreeForm win)
        {

            this.readers = this.readers ?? await this.operatorCommandHelper.Load_Readers(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.readers;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Inputs(ITreeForm win)
        {
            this.inputs = this.inputs ?? await this.operatorCommandHelper.Load_Inputs(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.inputs;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Outputs(ITreeForm win)
        {
            this.outputs = this.outputs ?? await this.operatorCommandHelper.Load_Outputs(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.outputs;
        }
        private async Task<ObservableCollection<BaseHardwareClass>> Load_Floors(ITreeForm win)
        {
            this.floors = this.floors ?? await this.operatorCommandHelper.Load_Floors(this.operatorCommandHelper.GetAllowedHardwareTypes(), win, win, new List<BaseHardwareClass>());
            return this.floors;
        }
        /// <summary>
        /// Picks the data for the current DeviceType. Groups come from the server through the
        /// shared cache, and hardware comes from the per-category caches. The same collection goes
        /// into both sources. A GroupType with no case leaves both sources null, so no view is set
        /// up below.
        /// </summary>
        private async Task LoadDevices(ITreeForm win)
        {
            this.Level1Source.Source = null;
            this.AssignedSource.Source = null;
            if (CurrentViewModel.DeviceType!.ObjectType == ObjectType.Group)
            {
                var server = serviceProvider.GetService<IGroups>();
                // Fetches the group list into globalData.Cache; both sources then read it from
                // there.
                await DataReceiverHelper.GetServerData<Group>(this, win, this.globalData, () => server!.GetList(win.ContentHolder, win));
                Level1Source.Source = globalData.Cache.Get<Group>();
                AssignedSource.Source = globalData.Cache.Get<Group>();
            }
            else
            {
                switch (CurrentViewModel.DeviceType.GroupType)
                {
                    case GlobalHardwareType.Controllers:
                        {
                            var controllers = await Load_Controllers(win);
                            Level1Source.Source = controllers;
                            AssignedSource.Source = controllers;
                            break;
                        }
                    case GlobalHardwareType.Door:
                        {
                            var doors = await Load_Doors(win);
                            Level1Source.Source = doors;
                            AssignedSource.Source = doors;
                            break;
                        }
                    case GlobalHardwareType.Elevators:
                        {
                            var elevators = await Load_Elevators(win);
                            Level1Source.Source = elevators;
                            AssignedSource.Source = elevators;
                            break;
                        }
                    case GlobalHardwareType.Reader:
                        {
                            var readers = await Load_Readers(win);
                            Level1Source.Source = readers;
                            AssignedSource.Source = readers;
                            break;
                        }
                    case GlobalHardwareType.Input:
                        {
                            var inputs = await Load_Inputs(win);
                            Level1Source.Source = inputs;
                            AssignedSource.Source = inputs;
                            break;
                        }
                    case GlobalHardwareType.Output:
                        {
                            var outputs = await Load_Outputs(win);
                            Level1Source.Source = outputs;
                            AssignedSource.Source = outputs;
                            break;
                        }
                    case GlobalHardwareType.Floor:
                        {
                            var floors = await Load_Floors(win);
                            Level1Source.Source = floors;
                            AssignedSource.Source = floors;
                            break;
                        }
                }
            }
            // Setting Source creates a new view, so the sort and filter are attached again after
            // every load. Available devices use DeviceFilter and assigned devices use
            // AssignedDeviceFilter.
            var view = this.Level1Source.View as ListCollectionView;
            if (view != null)
            {
                view.CustomSort = new ByNameSorter();
                view.Filter = this.DeviceFilter;
            }
            var viewAssinged = this.AssignedSource.View as ListCollectionView;
            if (viewAssinged != null)
            {
                viewAssinged.CustomSort = new ByNameSorter();
                viewAssinged.Filter = this.AssignedDeviceFilter;
            }
        }

        /// <summary>
        /// Shows an item in the assigned list only if some schedule device matches its ID,
        /// HardwareType and ObjectType. With no schedule in DataContext, or a null device list,
        /// nothing is shown.
        /// </summary>
        private bool AssignedDeviceFilter(object o)
        {
            if (o is not BaseHardwareClass bClass 
                || DataContext is not GroupedSchedule model
                || model.StartSchedule.ScheduleDevices == null)
            {
                return false;
            }
            return model.StartSchedule.ScheduleDevices.Any(x=> x.ObjectID == bClass.ID
                && x.HardwareType == bClass.HardwareType && x.ObjectType == bClass.ObjectType);
        }

        /// <summary>
        /// Filters the available list. An item passes only if it belongs to the schedule's tenant,
        /// matches the quick filter, and is not already assigned. After that, groups must share the
        /// device type's GroupType, and on-controller hardware must match an active controller
        /// filter.
        /// </summary>
        private bool DeviceFilter(object o)
        {
            bool result = true;
            if (o is not BaseHardwareClass bClass 
                || DataContext is not GroupedSchedule model
                || model.StartSchedule.ScheduleDevices == null)
            {
                return false;
            }
            if (model.TenantID != bClass.TenantID)
            {
                return false;
            }
            // Substring match, ignoring case: for example, "lob" keeps "Main/Lobby Door" and drops
            // "Main/Exit". An empty filter keeps everything.
            if (!string.IsNullOrEmpty(QuickFilterValue))
            {
                result = bClass.NameWithParent.IndexOf(QuickFilterValue, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }
            if (!result)
            {
                return result;
            }
            // Excludes items already in ScheduleDevices, using the same three-field match as
            // AssignedDeviceFilter, so the two lists never overlap.
            result = !model.StartSchedule.ScheduleDevices.Any(x => x.ObjectID == bClass.ID
                && x.HardwareType == bClass.HardwareType && x.ObjectType == bClass.ObjectType);
            if (!result)
            {
                return result;
            }
            if (o is not Group grp)
            {
                // Applies only when a controller is chosen and the device type allows the filter.
                // Items that are not BaseHardwareOnControllerClass pass unchanged.
                if (this.BaseFilterByController.ID > 0 && FilterByControllerIsEnabled())
                {
                    if (bClass is BaseHardwareOnControllerClass bhoc)
                    {
                        // Both the controller ID and the HardwareType must equal the chosen
                        // controller's.
                        return bhoc.ControllerID == this.BaseFilterByController.ID && bhoc.HardwareType == this.BaseFilterByController.HardwareType;
                    }
                }
                return result;
            }
            else
            {
                return result && grp.GroupType == CurrentViewModel.DeviceType!.GroupType;
            }
        }

        /// <summary>
        /// Keeps commands whose HardwareType equals the current device type's GroupType. With no
        /// device type selected, every command is hidden.
        /// </summary>
        public bool CommandFilter(object o)
        {
            var command = o as OperatorCommand;
            if (CurrentViewModel.DeviceType == null || command == null)
            {
                return false;
            }
            return command.HardwareType == CurrentViewModel.DeviceType.GroupType;
        }

        /// <summary>
        /// Only QuickFilterValue triggers a refresh here, and only of the available list, because
        /// the assigned list ignores the quick filter.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == QuickFilterValueProperty)
            {
                if (Level1Source.View is ListCollectionView view)
                    view.Refresh();
            }
        }
        /// <summary>
        /// Loads a schedule into the UI. The guard stays raised the whole time, so the DeviceType
        /// and command sets below don't run the view-model handler's clearing logic.
        /// </summary>
        private async Task SetData(GroupedSchedule schedule, bool localCall)
        {
            await this.taskQueue;
            myChangesStarted = true;
            OperatorCommandDeviceType category = null!;
            // The device type comes from the first assigned device if there is one; from the start
            // command's hardware type if that is not None; otherwise the first entry in
            // DeviceTypes is used.
            if (schedule.StartSchedule.ScheduleDevices.Count > 0)
            {
                ScheduleDevice device = schedule.StartSchedule.ScheduleDevices[0];
                if (device.ObjectType != ObjectType.Group)
                {
                    category = this.DeviceTypes.FirstOrDefault(x => x.GroupType == GalleLin.Common.Converter.ObjectType2GlobalHardwareType(device.ObjectType))!;
                }
                else
                {
                    // A group device doesn't carry its hardware category in ObjectType, so the
                    // matching group device type is found through the start command's
                    // HardwareType.
                    category = this.DeviceTypes.FirstOrDefault(x => x.ObjectType == ObjectType.Group && x.GroupType == schedule.StartCommand.HardwareType)!;
                }
            }
            else if (schedule.StartCommand != null && schedule.StartCommand.HardwareType != GlobalHardwareType.None)
            {
                category = this.DeviceTypes.FirstOrDefault(x => x.GroupType == schedule.StartCommand.HardwareType)!;
            }
            else
            {
                category = this.DeviceTypes[0];
            }

            // For a schedule whose ID equals int.MaxValue, both commands are set to the first
            // command of the chosen category. EndEdit followed by BeginEdit closes the current
            // edit with these values and opens a new one.
            if (schedule.ID == int.MaxValue)
            {
                schedule.EndCommand = schedule.StartCommand = this.commands.FirstOrDefault(x => x.HardwareType == category.GroupType)!;
                schedule.EndEdit();
                schedule.BeginEdit();
            }

            // The device list is reloaded only when the category actually changes; otherwise the
            // existing views are just refreshed against the new schedule.
            var refresh = category != CurrentViewModel.DeviceType;
            CurrentViewModel.DeviceType = category;
            this.FilterByController.IsEnabled = FilterByControllerIsEnabled();
            if (this.FilterByController.IsEnabled && this.BaseFilterByController.ID > 0)
            {
                this.AvailableDevicesList.BorderBrush = this.filterBrush;
            }
            else
            {
                this.AvailableDevicesList.BorderBrush = this.defaultBrush;
            }
            ((ListCollectionView)this.StartCommandsSource.View).Refresh();
            ((ListCollectionView)this.EndCommandsSource.View).Refresh();
            CurrentViewModel.StartCommand = schedule.StartCommand;
            CurrentViewModel.EndCommand = schedule.EndCommand;

            // Scrolls the chosen device type into view in DeviceTypeList.
            this.DeviceTypeList.ScrollIntoView(CurrentViewModel.DeviceType);
            if (refresh)
            {
                await LoadDevices();
            }

            RefreshDevices();
            myChangesStarted = false;
        }

        /// <summary>
        /// Reloads the UI from the current DataContext schedule and stores the task in taskQueue,
        /// so a later SetData waits for it.
        /// </summary>
        public void Cancel()
        {
            if (DataContext is GroupedSchedule schedule)
            {
                this.taskQueue = this.SetData(schedule, localCall: false);
            }
        }

        /// <summary>
        /// Pushes the name and both command bindings to their sources so their validation runs,
        /// then validates both schedule controls. The non-short-circuit &amp; makes both Validate
        /// calls run even after a failure. Only the device-count and ordering checks add message
        /// text.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            var nameBinding = this.ScheduleNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            nameBinding.UpdateSource();
            if (nameBinding.HasError)
            {
                valid = false;
            }
            var startCmdBinding = this.StartCommandCombo.GetBindingExpression(ComboBox.SelectedValueProperty);
            startCmdBinding.UpdateSource();
            if (startCmdBinding.HasError)
            {
                valid = false;
            }
            var endCmdBinding = this.EndCommandCombo.GetBindingExpression(ComboBox.SelectedValueProperty);
            endCmdBinding.UpdateSource();
            if (endCmdBinding.HasError)
            {
                valid = false;
            }
            valid = valid & this.ScheduleStartCtl.Validate();
            valid = valid & this.ScheduleStopCtl.Validate();
            System.Text.StringBuilder messages = new System.Text.StringBuilder();
            var currentSchedule = (GroupedSchedule)DataContext;
            if (currentSchedule.StartSchedule.ScheduleDevices.Count == 0)
            {
                valid = false;
                messages.AppendLine("No devices were selected");
            }
            // Compares the start moment with the end moment for each pairing. A Once schedule uses
            // OnceAtSchedule.StartAt and a Periodic one uses PeriodicSchedule.StartDate. Any
            // pairing not named falls to the final branch, which reads both periodic schedules.
            if (currentSchedule.StartSchedule.ScheduleType == ScheduleType.Once && currentSchedule.EndSchedule.ScheduleType == ScheduleType.Once)
            {
                if (currentSchedule.StartSchedule.OnceAtSchedule!.StartAt > currentSchedule.EndSchedule.OnceAtSchedule!.StartAt)
                {
                    valid = false;
                    messages.AppendLine("Start command scheduled after end command");
                }
            }
            else if (currentSchedule.StartSchedule.ScheduleType == ScheduleType.Once && currentSchedule.EndSchedule.ScheduleType == ScheduleType.Periodic)
            {
                if (currentSchedule.StartSchedule.OnceAtSchedule!.StartAt > currentSchedule.EndSchedule.PeriodicSchedule!.StartDate)
                {
                    valid = false;
                    messages.AppendLine("Start command scheduled after end command");
                }
            }
            else if (currentSchedule.StartSchedule.ScheduleType == ScheduleType.Periodic && currentSchedule.EndSchedule.ScheduleType == ScheduleType.Once)
            {
                if (currentSchedule.StartSchedule.PeriodicSchedule!.StartDate > currentSchedule.EndSchedule.OnceAtSchedule!.StartAt)
                {
                    valid = false;
                    messages.AppendLine("Start command scheduled after end command");
                }
            }
            else
            {
                if (currentSchedule.StartSchedule.PeriodicSchedule!.StartDate > currentSchedule.EndSchedule.PeriodicSchedule!.StartDate)
                {
                    valid = false;
                    messages.AppendLine("Start command scheduled after end command");
                }
            }
            // The message box appears only for messages added here. Binding or control failures
            // leave the text empty and still return false.
            if (messages.ToString().Trim().Length > 0)
            {
                var win = Window.GetWindow(this);
                ThemedMessageBox.Show(win.Title, messages.ToString(), MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false) { Owner = win, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            return valid;
        }

        /// <summary>
        /// A new schedule clears any controller filter left from the previous one, then queues
        /// SetData for it.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is GroupedSchedule schedule)
            {
                BaseFilterByController = new BaseHardwareClass { ID = 0, ObjectType = ObjectType.None };
                this.taskQueue = SetData(schedule, localCall: false);
            }
        }

        /// <summary>
        /// DeviceFilter compares each item's tenant with the schedule's TenantID, so a tenant
        /// change refreshes the available list.
        /// </summary>
        private void TenantList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var view = Level1Source.View as ListCollectionView;
            if (view != null)
                view.Refresh();
        }

        /// <summary>
        /// Opens the controller picker, loading controllers through the same cache, with the
        /// current filter preselected. On OK, the choice replaces the filter and the available list
        /// is refiltered. The border turns blue when a controller with a positive ID is chosen.
        /// </summary>
        private async void FilterByController_Click(object sender, RoutedEventArgs e)
        {
            var common = CommonExtentions.FindParent<ITreeForm>(this);
            if (common == null)
            {
                return;
            }
            var win = Window.GetWindow(this);
            var controllers = await Load_Controllers(common);
            FilterByController dlg = new FilterByController(BaseFilterByController, controllers)
            {
                Icon = win.Icon,
                Owner = win
            };
            if (dlg.ShowDialog() ?? false)
            {
                this.BaseFilterByController = dlg.SelectedController;
                (Level1Source?.View as ListCollectionView)?.Refresh();
                if (this.BaseFilterByController.ID > 0)
                {
                    this.AvailableDevicesList.BorderBrush = this.filterBrush;
                }
                else
                {
                    this.AvailableDevicesList.BorderBrush = this.defaultBrush;
                }
            }
        }

        /// <summary>
        /// Double-clicking an available device adds the current selection. The null arguments are
        /// why AddButton_Click takes nullable parameters.
        /// </summary>
        private void AvailableDevicesList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AddButton_Click(null, null);
        }

        /// <summary>
        /// Adds one schedule device per selected available item, copying its HardwareType, ID and
        /// ObjectType. Already assigned devices are filtered out of the available list, so
        /// duplicates can't be picked from it.
        /// </summary>
        private void AddButton_Click(object? sender, RoutedEventArgs? e)
        {
            if (this.DataContext is not GroupedSchedule model
                || this.AvailableDevicesList.SelectedItems.Count == 0)
            {
                return;
            }
            foreach (BaseHardwareClass c in this.AvailableDevicesList.SelectedItems)
            {
                model.StartSchedule.ScheduleDevices.Add(new ScheduleDevice { HardwareType = c.HardwareType, ObjectID = c.ID, ObjectType = c.ObjectType });
            }
            RefreshDevices();
        }

        /// <summary>
        /// Builds a fresh ScheduleDevice from each selected item's three key fields and passes it
        /// to Remove, so which entry is removed depends on how ScheduleDevice defines equality.
        /// </summary>
        private void RemoveButton_Click(object? sender, RoutedEventArgs? e)
        {
            if (this.DataContext is not GroupedSchedule model
                || this.SelectedList.SelectedItems.Count == 0)
            {
                return;
            }
            foreach (BaseHardwareClass c in this.SelectedList.SelectedItems)
            {
                model.StartSchedule.ScheduleDevices.Remove(new ScheduleDevice { HardwareType = c.HardwareType, ObjectID = c.ID, ObjectType = c.ObjectType });
            }
            RefreshDevices();
        }

        /// <summary>
        /// Items holds only what DeviceFilter lets through, so tenant, quick and controller filters
        /// also limit what Add All assigns.
        /// </summary>
        private void AddAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is not GroupedSchedule model)
            {
                return;
            }
            foreach (BaseHardwareClass c in this.AvailableDevicesList.Items)
            {
                model.StartSchedule.ScheduleDevices.Add(new ScheduleDevice { HardwareType = c.HardwareType, ObjectID = c.ID, ObjectType = c.ObjectType });
            }
            RefreshDevices();
        }

        /// <summary>
        /// Goes through every item currently in the assigned list and removes it the same way
        /// RemoveButton_Click does.
        /// </summary>
        private void RemoveAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is not GroupedSchedule model)
            {
                return;
            }
            foreach (BaseHardwareClass c in this.SelectedList.Items)
            {
                model.StartSchedule.ScheduleDevices.Remove(new ScheduleDevice { HardwareType = c.HardwareType, ObjectID = c.ID, ObjectType = c.ObjectType });
            }
            RefreshDevices();
        }

        /// <summary>
        /// Double-clicking an assigned device removes the current selection, passing null sender
        /// and arguments.
        /// </summary>
        private void SelectedList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RemoveButton_Click(null, null);
        }
    }
}
