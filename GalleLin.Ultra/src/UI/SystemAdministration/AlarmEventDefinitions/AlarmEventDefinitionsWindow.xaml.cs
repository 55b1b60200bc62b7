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
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.Common;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using AlarmEventDefinition = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition;
using AlarmEventModels = GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using AlarmEventViewModels = GalleLin.Ultra.ViewModels.AlarmEventDefinition;

namespace GalleLin.Ultra.UI.SystemAdministration.AlarmEventDefinitions;

public partial class AlarmEventDefinitionsWindow : UserControl, IValidateForm, IUIType, IClosing
{
    /// <summary>
    /// Choice lists for the output and input actions. The constructor puts a blank item of value 0
    /// at the front of each, and both are also handed to the definitions list dialog.
    /// </summary>
    public ObservableCollection<UniversalItem<HardwareCommands>> OutputCommands { get; private set; }
    public ObservableCollection<UniversalItem<HardwareCommands>> InputCommands { get; private set; }

    /// <summary>
    /// Shared application state: the license, operator commands, operator rights and the sound,
    /// pop-up and live-video sets that Save keeps current.
    /// </summary>
    private readonly GlobalData globalData;
    private readonly IOperatorCommandHelper operatorCommandHelper;
    private readonly IAlarmSounds alarmSoundsList;
    private readonly IAcknowledgementTemplates acknowledgementTemplatesList;
    private readonly ITimePeriods timePeriodsList;
    private readonly IRoutingTemplates routingTemplatesList;
    private readonly IHotCommands hotCommandsList;
    /// <summary>
    /// Source for the definition and event type lists loaded in CurrentAlarmChanged, separate from
    /// the server client below, which Save and DeleteButton_Click use to add, update and delete.
    /// </summary>
    private readonly IAlarmEventDefinitions alarmEventDefinitionsList;
    private readonly Interfaces.ServerClient.SystemAdministration.IAlarmEventDefinitions alarmEventDefinitions;
    private readonly Interfaces.ServerClient.Cardholders.ICardholders cardholders;
    private readonly ICctvCameras cctvCameras;

    /// <summary>
    /// Hardware types the operator may work with, from GetAllowedHardwareTypes. It decides which
    /// alarm types, commands and "All ..." entries appear, and it is passed to every
    /// operatorCommandHelper load.
    /// </summary>
    private List<HardwareType> AllowedHardwarwareType;

    public AlarmEventDefinitionsWindow(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper,
        IAlarmSounds alarmSoundsList, IAcknowledgementTemplates acknowledgementTemplatesList,
        ITimePeriods timePeriodsList, IRoutingTemplates routingTemplatesList, IHotCommands hotCommandsList,
        IAlarmEventDefinitions alarmEventDefinitionsList, Interfaces.ServerClient.SystemAdministration.IAlarmEventDefinitions alarmEventDefinitions,
        Interfaces.ServerClient.Cardholders.ICardholders cardholders, ICctvCameras cctvCameras)
    {
        this.globalData = globalData;
        this.operatorCommandHelper = operatorCommandHelper;
        this.alarmSoundsList = alarmSoundsList;
        this.acknowledgementTemplatesList = acknowledgementTemplatesList;
        this.timePeriodsList = timePeriodsList;
        this.routingTemplatesList = routingTemplatesList;
        this.hotCommandsList = hotCommandsList;
        this.alarmEventDefinitionsList = alarmEventDefinitionsList;
        this.alarmEventDefinitions = alarmEventDefinitions;
        this.cardholders = cardholders;
        this.cctvCameras = cctvCameras;

        // Holds one row with ID -1 and a blank name. InitAlarm sets PlaySoundID to -1, and Save
        // only registers a sound when PlaySoundID is above -1, so this row stands for no sound.
        PlaySoundEmptyRowSource = [
            new BaseHardwareClass
            {
                ID = -1,
                Name = " ",
                ObjectType = ObjectType.None
            }
        ];

        // All views are created empty here; their sources are filled in CurrentAlarmChanged, and
        // RefreshFilters and the filters read them afterwards.
        EventsListSource = new CollectionViewSource();

        AlarmAcknowledgementSource = new CollectionViewSource();
        AlarmTimePeriodSource = new CollectionViewSource();
        OutputTimePeriodSource = new CollectionViewSource();
        InputTimePeriodSource = new CollectionViewSource();
        RoutingTemplateSource = new CollectionViewSource();
        HotCommandSource = new CollectionViewSource();
        OutputsSource = new CollectionViewSource();
        InputsSource = new CollectionViewSource();
        IntercomsSource = new CollectionViewSource();
        CamerasSource = new CollectionViewSource();
        PlaySoundsSource = new CollectionViewSource();
        ControllersListSource = new CollectionViewSource();

        // Read once here. It decides whether the camera controls are shown, whether cameras are
        // loaded and whether the System type offers a second, camera entry.
        IsCctvEnabled = globalData.License.IsHardwareEnabled(HardwareType.CCTV);

        AllowedHardwarwareType = operatorCommandHelper.GetAllowedHardwareTypes();

        #region Filling OutputCommands and InputCommands

        // Distinct GlobalHardwareType values that have at least one usable event state, in order
        // of first appearance; both passes that build AlarmTypeList read it.
        List<GlobalHardwareType> statesTypes = [];
        IEnumerable<HardwareCommands> outputs;
        IEnumerable<HardwareCommands> inputs;

        // Output and input commands only come from GlobalData.OperatorCommands when the DCD
        // hardware type is allowed; otherwise both lists end up with just their blank entry.
        // Distinct keeps each command once even if several object types list it.
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            outputs = globalData.OperatorCommands.Where(x => x.ObjectType == ObjectType.RCD).Select(x =>
                x.Command).Distinct();
            inputs = globalData.OperatorCommands.Where(x =>
                x.ObjectType is ObjectType.DoorStateAlarm or ObjectType.ElevatorStateAlarm).Select(x => x.Command)
                .Distinct();
        }
        else
        {
            outputs = new HardwareCommands[] { };
            inputs = new HardwareCommands[] { };
        }

        // Walks every EventStateIDs value and keeps the states that can belong to an allowed
        // device.
        foreach (EventStateIDs state in Enum.GetValues(typeof(EventStateIDs)))
        {
            IEnumerable<HardwareTypeAttribute> hardAttrb = state.GetHardwareTypeAttribute();
            // A state with neither a hardware type attribute nor a hardware attribute is skipped.
            if (hardAttrb.Count() is 0 && state.GetHardwareAttribute() is null)
            {
                continue;
            }
            // When hardware type attributes exist, at least one must name an allowed type or
            // HardwareType.None. For example, a state tagged only with a type missing from
            // AllowedHardwarwareType is skipped.
            if (hardAttrb.Count() > 0)
            {
                if (!hardAttrb.Any(x => AllowedHardwarwareType.Contains(x.HardwareType) || x.HardwareType == HardwareType.None))
                {
                    continue;
                }
            }


            // A state without a hardware attribute is mapped from ObjectType.None. Only results
            // other than GlobalHardwareType.None are kept, and each only once.
            GlobalHardwareType statetype = (state.GetHardwareAttribute()?.ObjectTypeID ?? ObjectType.None).ObjectType2GlobalHardwareType();

            if (statetype is not GlobalHardwareType.None && !statesTypes.Contains(statetype))
            {
                statesTypes.Add(statetype);
            }
        }

        // Each command is shown with its description attribute as text.
        OutputCommands = [];
        foreach (HardwareCommands item in outputs)
        {
            OutputCommands.Add(new UniversalItem<HardwareCommands>(item, item.GetDescriptionAttribute()));
        }
        // Index 0 holds value 0 with an empty text, so the action combo can show no command.
        OutputCommands.Insert(0, new UniversalItem<HardwareCommands>(0, ""));

        InputCommands = [];
        foreach (HardwareCommands item in inputs)
        {
            InputCommands.Add(new UniversalItem<HardwareCommands>(item, item.GetDescriptionAttribute()));
        }
        InputCommands.Insert(0, new UniversalItem<HardwareCommands>(0, ""));

        #endregion

        // Entries end up in three blocks: plain types, group types, then System.
        AlarmTypeList = [];

        // Non-group entries come first, in the collected order. ACCESS_Events gets no entry of its
        // own.
        foreach (GlobalHardwareType item in statesTypes)
        {
            if (item != GlobalHardwareType.ACCESS_Events)
            {
                AlarmTypeList.Add(new AlarmEventViewModels.AlarmType
                {
                    GlobalType = item,
                    isGroup = false,
                    Name = item.GetDescriptionAttribute()
                });
            }
        }

        // Only the IDs of these entries are read. Below, a group entry is added for each collected
        // type whose integer value equals one of these IDs, named with the type's description plus
        // " Groups".
        BaseHardwareClass[] baseGroupType =
        [
            new() { ID = 1, Name = "Controllers" },
            new() { ID = 2, Name = "Doors" },
            new() { ID = 3, Name = "Elevators" },
            new() { ID = 4, Name = "Readers" },
            new() { ID = 5, Name = "Inputs" },
            new() { ID = 6, Name = "Outputs" },
            new() { ID = 7, Name = "Floors" },
            new() { ID = 8, Name = "Cardholders" }
        ];

        foreach (GlobalHardwareType item in statesTypes)
        {
            if (baseGroupType.Any(x => x.ID == (int)item))
            {
                AlarmTypeList.Add(new AlarmEventViewModels.AlarmType
                {
                    GlobalType = item,
                    isGroup = true,
                    Name = item.GetDescriptionAttribute() + " Groups"
                });
            }
        }

        // The System entry is always last and maps to GlobalHardwareType.Server, which LoadDevices
        // answers with fixed entries instead of a server load.
        AlarmTypeList.Add(new AlarmEventViewModels.AlarmType { GlobalType = GlobalHardwareType.Server, isGroup = false, Name = "System" });

        EventsSource = new CollectionViewSource();
        DevicesSource = new CollectionViewSource();

        InitializeComponent();

        // Marks that the InitialLoad long task has not been started; the first CurrentAlarmType
        // change starts it and clears this flag.
        initNotStarted = true;

        // Runs after InitializeComponent because it sets the visibility of named XAML elements.
        ShowHideButtons();
    }

    #region Protected variables

    /// <summary>
    /// Definition being edited. Setting it runs the unsaved-changes prompt for the old value and
    /// starts an edit on the new one (see OnPropertyChangedAsync).
    /// </summary>
    public static readonly DependencyProperty CurrentDefinitionProperty = DependencyProperty.Register("CurrentDefinition",
                                typeof(AlarmEventDefinition), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(null));
    public AlarmEventDefinition CurrentDefinition
    {
        get { return (AlarmEventDefinition)GetValue(CurrentDefinitionProperty); }
        set { SetValue(CurrentDefinitionProperty, value); }
    }
    /// <summary>
    /// Alarm type chosen by the operator. Each change reloads the device list through
    /// CurrentAlarmChanged unless SelectAlarmProgramatically is set.
    /// </summary>
    public static readonly DependencyProperty CurrentAlarmTypeProperty = DependencyProperty.Register("CurrentAlarmType",
                                typeof(AlarmEventViewModels.AlarmType), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(null));
    public AlarmEventViewModels.AlarmType CurrentAlarmType
    {
        get { return (AlarmEventViewModels.AlarmType)GetValue(CurrentAlarmTypeProperty); }
        set { SetValue(CurrentAlarmTypeProperty, value); }
    }
    /// <summary>
    /// Cardholder first letter, A by default. A change reloads the device list through
    /// SelectedCardholderLetterChanged once the window has loaded.
    /// </summary>
    public static readonly DependencyProperty CurrentFirstLetterProperty = DependencyProperty.Register("CurrentFirstLetter",
                            typeof(CardholderFistLetter), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(CardholderFistLetter.A));
    public CardholderFistLetter CurrentFirstLetter
    {
        get { return (CardholderFistLetter)GetValue(CurrentFirstLetterProperty); }
        set { SetValue(CurrentFirstLetterProperty, value); }
    }
    /// <summary>
    /// Controller used by DeviceListFilter; a value of null or one with ID 0 means no controller
    /// filter.
    /// </summary>
    public static readonly DependencyProperty FilterByControllerProperty = DependencyProperty.Register("FilterByController",
                                typeof(BaseHardwareClass), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(null));
    public BaseHardwareClass FilterByController
    {
        get { return (BaseHardwareClass)GetValue(FilterByControllerProperty); }
        set { SetValue(FilterByControllerProperty, value); }
    }
    /// <summary>
    /// Text matched case-insensitively against device and group names. Changes to it or to
    /// FilterByController only refresh the device view; nothing is reloaded.
    /// </summary>
    public static readonly DependencyProperty QuickFilterProperty = DependencyProperty.Register("QuickFilter",
                                typeof(string), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(""));
    public string QuickFilter
    {
        get { return (string)GetValue(QuickFilterProperty); }
        set { SetValue(QuickFilterProperty, value); }
    }

    /// <summary>
    /// Device or group chosen in the left list. It decides which definitions, which event types and
    /// which tenant-bound lookup rows are shown.
    /// </summary>
    public static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register("SelectedDevice",
                            typeof(BaseHardwareClass), typeof(AlarmEventDefinitionsWindow), new PropertyMetadata(null));
    public BaseHardwareClass SelectedDevice
    {
        get { return (BaseHardwareClass)GetValue(SelectedDeviceProperty); }
        set { SetValue(SelectedDeviceProperty, value); }
    }

    /// <summary>
    /// Left list of devices or groups, replaced on every alarm type or letter change.
    /// </summary>
    public CollectionViewSource DevicesSource { get; private set; }
    /// <summary>
    /// All definitions, filtered by EventListFilter to the selected device.
    /// </summary>
    public CollectionViewSource EventsSource { get; private set; }
    public CollectionViewSource ControllersListSource { get; private set; }
    public ObservableCollection<AlarmEventViewModels.AlarmType> AlarmTypeList { get; private set; }

    /// <summary>
    /// Event types for the event combo, filtered by EventDefinitionListFilter.
    /// </summary>
    public CollectionViewSource EventsListSource { get; private set; }

    public CollectionViewSource AlarmAcknowledgementSource { get; private set; }
    public CollectionViewSource AlarmTimePeriodSource { get; private set; }
    public CollectionViewSource OutputTimePeriodSource { get; private set; }
    public CollectionViewSource InputTimePeriodSource { get; private set; }
    public CollectionViewSource RoutingTemplateSource { get; private set; }
    public CollectionViewSource HotCommandSource { get; private set; }
    public CollectionViewSource OutputsSource { get; private set; }
    public CollectionViewSource InputsSource { get; private set; }
    public CollectionViewSource IntercomsSource { get; private set; }
    public CollectionViewSource CamerasSource { get; private set; }
    /// <summary>
    /// One-row list holding the no-sound entry described in the constructor.
    /// </summary>
    public ObservableCollection<BaseHardwareClass> PlaySoundEmptyRowSource { get; private set; }
    public CollectionViewSource PlaySoundsSource { get; private set; }

    /// <summary>
    /// Shared by the alarm, output and input time period views and passed to the definitions list
    /// dialog.
    /// </summary>
    private ObservableCollection<TimePeriod> timePeriodList;
    /// <summary>
    /// Same collection as EventsSource.Source. Save and DeleteButton_Click add and remove items
    /// here so the filtered list follows.
    /// </summary>
    private ObservableCollection<AlarmEventDefinition> eventsSourceCollection;

    /// <summary>
    /// False until the first CurrentAlarmChanged completes, and cleared briefly while a selection
    /// is put back after a prompt. While it is false, the save prompts, device changes, letter
    /// reloads and filter refreshes are skipped.
    /// </summary>
    bool WindowLoaded;

    private bool IsCctvEnabled;

    /// <summary>
    /// Set while DefinedAlarmsEvents_Click changes the alarm type and device itself, so the
    /// property-change handlers for those properties skip their own work.
    /// </summary>
    private bool SelectAlarmProgramatically;

    private bool initNotStarted;

    #endregion

    public UIInterface UIType => UIInterface.SystemAdministrationAlarmEventDefinitions;

    /// <summary>
    /// Hosting tree form found on Loaded. Its LongTask shows progress for loads, saves and deletes,
    /// and the calls through it assume it was found.
    /// </summary>
    private ITreeForm treeForm;

    #region Private methods

    /// <summary>
    /// Shows the New, Save and Delete buttons according to the operator's right for this page. With
    /// no right record, all three stay visible; WriteRead or All show New and Save; OnlyWrite or
    /// All show Delete. For example, OnlyWrite shows only Delete.
    /// </summary>
    private void ShowHideButtons()
    {
        UserRight right = null;

        var UI = UIInterface.SystemAdministrationAlarmEventDefinitions;

        if (UI != UIInterface.None)
        {
            // The first right record for this page decides; any later records for the same page
            // are ignored.
            right = globalData.OperatorRights.OperatorRights.FirstOrDefault(x => x.Page == UI);
        }

        if (right is null)
        {
            NewButton.Visibility = Visibility.Visible;
            SaveButton.Visibility = Visibility.Visible;
            DeleteButton.Visibility = Visibility.Visible;
        }
        else
        {
            if (right.Right is Rights.WriteRead or Rights.All)
            {
                NewButton.Visibility = Visibility.Visible;
                SaveButton.Visibility = Visibility.Visible;
            }
            else
            {
                NewButton.Visibility = Visibility.Collapsed;
                SaveButton.Visibility = Visibility.Collapsed;

                if (UI == UIInterface.SAPSNotification)
                {
                    if (right.Right == Rights.OnlyWrite)
                    {
                        SaveButton.Visibility = Visibility.Visible;
                    }
                }
            }

            if (right.Right is Rights.OnlyWrite or Rights.All)
            {
                DeleteButton.Visibility = Visibility.Visible;
            }
            else
            {
                DeleteButton.Visibility = Visibility.Collapsed;
            }
        }

        // The camera controls are only made visible here when CCTV is licensed; otherwise they
        // keep the visibility set in XAML.
        if (IsCctvEnabled)
        {
            CameraTemplateLabel.Visibility = Visibility.Visible;
            CameraTemplateList.Visibility = Visibility.Visible;
            ShowLiveVideoPopUp.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Runs on every Loaded event. It adjusts the hosting tree form for this screen and, when no
    /// alarm type is chosen yet, picks the first one, which starts the initial data load through
    /// OnPropertyChanged.
    /// </summary>
    private void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (treeForm is null)
        {
            treeForm = this.FindParent<ITreeForm>();
        }

        // Without a hosting tree form, the layout and the first alarm type are left untouched.
        if (treeForm is null)
        {
            return;
        }

        // Hides the host's own buttons, scrolling, margin and list, because this control supplies
        // its own lists and buttons.
        treeForm.BottomButtonsStackPanel.Visibility = Visibility.Collapsed;

        treeForm.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        treeForm.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        treeForm.ContentHolder.Margin = new Thickness(0);

        treeForm.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);

        // Only set when no type is chosen yet, so a second Loaded event does not reset the
        // operator's choice.
        if (CurrentAlarmType is null)
        {
            CurrentAlarmType = AlarmTypeList.FirstOrDefault();
        }
    }

    /// <summary>
    /// Called when the host closes. With unsaved changes it asks whether to save; when the Save
    /// button is hidden or disabled, the answer stays No, EndEdit is called and the close goes on.
    /// </summary>
    public async Task OnClosing(CancelEventArgs e)
    {
        if (CurrentDefinition is not null && CurrentDefinition.HasChanges)
        {
            MessageBoxResult result = MessageBoxResult.No;

            if (SaveButton.Visibility is Visibility.Visible && SaveButton.IsEnabled)
            {
                result = ThemedMessageBox.Show("Alarm/Event Definition", "Do you want to save the changes you made to database?",
                               MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                               new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                               {
                                   Owner = Window.GetWindow(this),
                                   ShowActivated = true,
                                   AllowTextSelection = true,
                                   WindowStartupLocation = WindowStartupLocation.CenterOwner
                               });
            }

            switch (result)
            {
                case MessageBoxResult.Cancel:
                    e.Cancel = true;
                    break;
                case MessageBoxResult.Yes:

                    // The close is cancelled first. The save runs later on the dispatcher, and
                    // Close is called only when the save left no changes, so a failed validation
                    // or a server error keeps the window open.
                    e.Cancel = true;

                    await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(async () =>
                    {
                        await Save(null);

                        if (!CurrentDefinition.HasChanges)
                        {
                            Close();
                        }
                    }));

                    break;
                case MessageBoxResult.No:
                    CurrentDefinition.EndEdit();
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the work for each watched dependency property; OnPropertyChanged calls it only after
    /// the previously started call has finished.
    /// </summary>
    private async Task OnPropertyChangedAsync(DependencyPropertyChangedEventArgs e)
    {
        if (e.Property == CurrentAlarmTypeProperty)
        {
            #region Current alarm changed

            if (SelectAlarmProgramatically)
            {
                return;
            }

            // Only the first alarm type change starts the InitialLoad long task;
            // CurrentAlarmChanged finishes it.
            if (initNotStarted)
            {
                treeForm?.LongTask?.Start(LongTaskType.InitialLoad);
            }
            initNotStarted = false;

            await CurrentAlarmChanged();

            #endregion
        }
        else if (e.Property == SelectedDeviceProperty)
        {
            #region Selected device changed

            if (SelectAlarmProgramatically)
            {
                return;
            }

            // OldValue and NewValue are passed so the prompt can put the previous device back or
            // move on to the new one.
            await SelectedDeviceChanged(e.OldValue as BaseHardwareClass, e.NewValue as BaseHardwareClass);

            #endregion
        }
        else if (e.Property == CurrentFirstLetterProperty)
        {
            #region Current first letter changed

            if (SelectAlarmProgramatically)
            {
                return;
            }

            await SelectedCardholderLetterChanged();

            #endregion
        }
        else if (e.Property == CurrentDefinitionProperty)
        {
            #region Current definition changed

            AlarmEventDefinition old = e.OldValue as AlarmEventDefinition;

            // The prompt only appears after the first load, and only when the definition being
            // left has unsaved changes.
            if (WindowLoaded && old is not null && old.HasChanges)
            {
                MessageBoxResult result = MessageBoxResult.No;

                if (SaveButton.Visibility is Visibility.Visible && SaveButton.IsEnabled)
                {
                    result = ThemedMessageBox.Show("Alarm/Event Definition", "Do you want to save the changes you made to database?",
                               MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                               new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                               {
                                   Owner = Window.GetWindow(this),
                                   ShowActivated = true,
                                   AllowTextSelection = true,
                                   WindowStartupLocation = WindowStartupLocation.CenterOwner
                               });
                }

                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        // The check above skips the prompt while WindowLoaded is false. It is
                        // cleared before the old definition is put back on a later dispatcher pass
                        // and set again right after the assignment.
                        WindowLoaded = false;
                        await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                        {
                            CurrentDefinition = old;
                            WindowLoaded = true;
                        }));
                        break;
                    case MessageBoxResult.Yes:
                        WindowLoaded = false;
                        // After restoring and saving the old definition, the selection moves to
                        // the new value only when the save cleared its changes. If the new value
                        // was null, a blank definition for the selected device is prepared
                        // instead.
                        await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(async () =>
                        {
                            CurrentDefinition = old;

                            await Save(null);

                            if (!CurrentDefinition.HasChanges)
                            {
                                AlarmEventDefinition newDef = e.NewValue as AlarmEventDefinition;

                                if (newDef is not null)
                                {
                                    CurrentDefinition = newDef;
                                }
                                else
                                {
                                    PrepareNewDefinition();
                                }
                            }

                            WindowLoaded = true;
                        }));
                        break;
                    case MessageBoxResult.No:
                        // Answering No discards the old definition's edits with CancelEdit and
                        // then EndEdit before the new value is taken.
                        old.CancelEdit();
                        old.EndEdit();
                        break;
                }
            }

            if (e.NewValue is not null)
            {
                // A new value whose Original is still null gets BeginEdit; one that already has an
                // Original is left as it is.
                if (((AlarmEventDefinition)e.NewValue).Original is null)
                {
                    ((AlarmEventDefinition)e.NewValue).BeginEdit();
                }

                // Rebinding the input list after the definition changes lets InputsFilter use the
                // new InputObjectType to decide which inputs are visible.
                LinkToInput_Checked(null, null);
            }

            #endregion
        }
        else if (e.Property == QuickFilterProperty || e.Property == FilterByControllerProperty)
        {
            // GroupsFilter and DeviceListFilter both read QuickFilter and FilterByController, so
            // refreshing the device view is enough.
            if (DevicesSource.View is ListCollectionView lcv)
            {
                lcv.Refresh();
            }
        }
    }


    #endregion

    /// <summary>
    /// Passes the watched properties to OnPropertyChangedAsync. Each change first awaits the task
    /// of the handler started before it, so a handler still waiting on a load, a prompt or a
    /// dispatcher call delays the next one; other properties only get the base handling.
    /// </summary>
    protected override async void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.Property == CurrentAlarmTypeProperty
            || e.Property == SelectedDeviceProperty
            || e.Property == CurrentFirstLetterProperty
            || e.Property == CurrentDefinitionProperty
            || e.Property == QuickFilterProperty
            || e.Property == FilterByControllerProperty)
        {
            await propertyChangedTask;
            propertyChangedTask = OnPropertyChangedAsync(e);
            await propertyChangedTask;
        }
    }

    /// <summary>
    /// Starts as a completed task so the first property change runs at once.
    /// </summary>
    private Task propertyChangedTask = Task.CompletedTask;

    /// <summary>
    /// Loads the data for the current alarm type. The first call also fills every lookup list, with
    /// each continuation running on the UI thread; every call reloads the device list and, at the
    /// end, selects the first listed device.
    /// </summary>
    private async Task CurrentAlarmChanged()
    {
        List<Task> tasks = [];

        // EventsSource.Source is only null before the first load, so the lookup lists are loaded
        // once and kept across alarm type changes.
        if (EventsSource.Source is null)
        {
            // The controller filter list gets an "All controllers" entry with ID 0.
            // FilterByController is then set to a matching ID 0 object, which DeviceListFilter
            // treats as no filter.
            var getControllers = operatorCommandHelper.Load_Controllers(AllowedHardwarwareType, treeForm, treeForm, new List<BaseHardwareClass>
            {

                new() { ID = 0, TenantID = 0, Name = "All controllers", HardwareType = HardwareType.None }
            }).ContinueWith(t =>
            {
                ObservableCollection<BaseHardwareClass> _controllerList = t.Result ?? [];
                ControllersListSource.Source = _controllerList;
                ((ListCollectionView)ControllersListSource.View).CustomSort = new ByNameSorter();

                FilterByController = new BaseHardwareClass { ID = 0, TenantID = 0, Name = "All controllers", HardwareType = HardwareType.None };
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // The sorted sound view is added to PlaySoundComboSource as a CollectionContainer, so
            // the combo lists it together with any other containers held there.
            var getSounds = alarmSoundsList.Get(this, treeForm).ContinueWith(t =>
            {
                ObservableCollection<AlarmEventModels.AlarmSound> _playSoundList = t.Result ?? [];
                PlaySoundsSource.Source = _playSoundList;
                ListCollectionView playSoundList = (ListCollectionView)PlaySoundsSource.View;
                playSoundList.CustomSort = new ByNameWithParentSorter();

                PlaySoundComboSource.Add(new CollectionContainer { Collection = playSoundList });
            }, TaskScheduler.FromCurrentSynchronizationContext());

            var getEvents = alarmEventDefinitionsList.GetList(this, treeForm).ContinueWith(t =>
            {
                // The loaded definitions are also kept in eventsSourceCollection so Save and
                // DeleteButton_Click can change them; EventListFilter then limits the view to the
                // selected device's definitions.
                EventsSource.Source = eventsSourceCollection =
                        t.Result ?? [];
                ListCollectionView eventsList = (ListCollectionView)EventsSource.View;
                EventsSource.SortDescriptions.Clear();
                EventsSource.SortDescriptions.Add(new SortDescription { PropertyName = "Name", Direction = ListSortDirection.Ascending });
                eventsList.Filter = EventListFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Event types for the event combo; EventDefinitionListFilter keeps those whose object
            // type fits the selected device.
            var getEventsList = alarmEventDefinitionsList.GetEvents(this, treeForm).ContinueWith(t =>
            {
                EventsListSource.Source = t.Result ?? [];

                EventsListSource.SortDescriptions.Clear();
                EventsListSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                ListCollectionView eventDefinitionsList = (ListCollectionView)EventsListSource.View;
                eventDefinitionsList.Filter = EventDefinitionListFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Acknowledgement templates reach their combo the same way as the sounds, through a
            // CollectionContainer.
            var getAck = acknowledgementTemplatesList.Get(this, treeForm).ContinueWith(t =>
            {
                AlarmAcknowledgementSource.Source = t.Result ?? [];

                ListCollectionView ackTemplate = (ListCollectionView)AlarmAcknowledgementSource.View;
                ackTemplate.CustomSort = new ByNameWithParentSorter();

                AcknowledgementTemplateComboSource.Add(new CollectionContainer { Collection = ackTemplate });
            }, TaskScheduler.FromCurrentSynchronizationContext());


            // A single time period list feeds three views, each with its own sort and the same
            // tenant filter, so the three combos can each hold their own selection.
            var getTimes = timePeriodsList.GetList(this, treeForm).ContinueWith(t =>
            {
                timePeriodList = t.Result ?? [];

                AlarmTimePeriodSource.Source = timePeriodList;
                ListCollectionView timePeriod = (ListCollectionView)AlarmTimePeriodSource.View;
                timePeriod.CustomSort = new ByNameWithParentSorter();
                timePeriod.Filter = TimePeriodFilter;

                OutputTimePeriodSource.Source = timePeriodList;
                ListCollectionView outputTimePeriod = (ListCollectionView)OutputTimePeriodSource.View;
                outputTimePeriod.CustomSort = new ByNameWithParentSorter();
                outputTimePeriod.Filter = TimePeriodFilter;

                InputTimePeriodSource.Source = timePeriodList;
                ListCollectionView inputTimePeriod = (ListCollectionView)InputTimePeriodSource.View;
                inputTimePeriod.CustomSort = new ByNameWithParentSorter();
                inputTimePeriod.Filter = TimePeriodFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());


            // Routing templates are sorted by name and filtered by tenant.
            var getRouting = routingTemplatesList.GetList(this, treeForm).ContinueWith(t =>
            {
                RoutingTemplateSource.Source = t.Result ?? [];

                RoutingTemplateSource.SortDescriptions.Clear();
                RoutingTemplateSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                ListCollectionView routeTemplate = (ListCollectionView)RoutingTemplateSource.View;
                routeTemplate.Filter = BaseHardwareClassFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());


            // A blank hot command with ID 0 is put in front. Union drops any loaded item equal to
            // it and any repeated item.
            var getHotCommands = hotCommandsList.GetList(this, treeForm).ContinueWith(t =>
            {
                List<HotCommand> zeroListHotCommands = [new HotCommand { ID = 0, Name = "", TenantID = 0 }];

                HotCommandSource.Source = new ObservableCollection<HotCommand>(zeroListHotCommands.Union(t.Result ?? []));

                ListCollectionView hotCommand = (ListCollectionView)HotCommandSource.View;
                hotCommand.CustomSort = new ByNameWithParentSorter();
                hotCommand.Filter = BaseHardwareClassFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // The output combo gets a blank entry of ID 0 from the helper's extra items, and each
            // item is wrapped in a ComboItem.
            var getOutputs = operatorCommandHelper.Load_Outputs(AllowedHardwarwareType, treeForm, treeForm, [new()
            {
                ID = 0,
                Name = ""
            }]).ContinueWith(t =>
            {
                OutputsSource.Source = t.Result.Select(x => new AlarmEventViewModels.ComboItem(x)).ToArray();
                ListCollectionView outputs = (ListCollectionView)OutputsSource.View;
                outputs.SortDescriptions.Clear();
                outputs.SortDescriptions.Add(new SortDescription { PropertyName = "Name", Direction = ListSortDirection.Ascending });
                outputs.Filter = BaseHardwareClassFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Input choices come from LoadInputs, which merges a blank row, the inputs and the
            // input groups. InputsFilter then shows either the groups or the plain inputs,
            // depending on the definition.
            var getInputs = LoadInputs().ContinueWith(t =>
            {
                InputsSource.Source = t.Result.Select(x => new AlarmEventViewModels.ComboItem(x)).ToArray();
                ListCollectionView inputs = (ListCollectionView)InputsSource.View;
                inputs.CustomSort = new ByNameWithParentSorter();
                inputs.Filter = InputsFilter;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Stays completed when CCTV is not licensed, so WhenAll below can always include it.
            // In that case CamerasSource has no source, which is why RefreshFilters checks its
            // view for null.
            var getCameras = Task.CompletedTask;

            if (IsCctvEnabled)
            {
                getCameras = cctvCameras.GetList(this, treeForm).ContinueWith(t =>
                {
                    List<CctvCamera> zeroListCameras = [new CctvCamera { ID = 0, Name = "", TenantID = 0 }];

                    CamerasSource.Source = new ObservableCollection<CctvCamera>(zeroListCameras.Union(t.Result ?? []));

                    ListCollectionView cameras = (ListCollectionView)CamerasSource.View;
                    cameras.CustomSort = new ByNameSorter();
                    cameras.Filter = BaseHardwareClassFilter;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }


            tasks.Add(getControllers);
            tasks.Add(getSounds);
            tasks.Add(getEvents);
            tasks.Add(getEventsList);
            tasks.Add(getAck);

            tasks.Add(getTimes);

            tasks.Add(getRouting);
            tasks.Add(getHotCommands);
            tasks.Add(getOutputs);
            tasks.Add(getInputs);
            tasks.Add(getCameras);
        }

        // The device list is reloaded on every call. The view gets GroupsFilter for group types
        // and DeviceListFilter otherwise, and it is only refreshed when the right filter is
        // already set, because assigning a filter already re-filters the view.
        tasks.Add(LoadDevices(true).ContinueWith(t =>
        {
            DevicesSource.Source = t.Result;
            ListCollectionView devicesList = (ListCollectionView)DevicesSource.View;
            devicesList.CustomSort = new ByNameWithParentSorter();

            if (CurrentAlarmType?.isGroup is true)
            {
                if (devicesList.Filter != GroupsFilter)
                {
                    devicesList.Filter = GroupsFilter;
                }
                else
                {
                    devicesList.Refresh();
                }
            }
            else
            {
                if (devicesList.Filter != DeviceListFilter)
                {
                    devicesList.Filter = DeviceListFilter;
                }
                else
                {
                    devicesList.Refresh();
                }
            }
        }, TaskScheduler.FromCurrentSynchronizationContext()));

        // The intercom list only holds a blank entry.
        List<BaseHardwareClass> intercoms =
        [
            new BaseHardwareClass { ID = 0, Name = "", ObjectType = ObjectType.None, TenantID = 0 }
        ];

        IntercomsSource.Source = intercoms;

        // Every load, including the device load, must finish before the long task ends and a
        // device is selected.
        await Task.WhenAll(tasks);

        treeForm.LongTask.Finish(LongTaskType.InitialLoad);

        // Records whether this is the first load before WindowLoaded is set.
        bool sda = !WindowLoaded;
        WindowLoaded = true;

        // Selects the first item left visible by the device filter, or none if the list is empty.
        if (ObjectsList.Items.Count > 0)
        {
            SelectedDevice = ObjectsList.Items[0] as BaseHardwareClass;
        }
        else
        {
            SelectedDevice = null;
        }

        // On the first load, SelectedDeviceChanged is also called directly with nulls. No save
        // prompt is possible then, and the first definition is set up before this method returns.
        if (sda)
        {
            await SelectedDeviceChanged(null, null);
        }
    }

    /// <summary>
    /// SelectedDeviceChanged runs this when it is reached while WindowLoaded is false. Its Cancel
    /// branch sets the action to restore WindowLoaded after the previous device is put back, and
    /// the action is reset to a no-op after each use.
    /// </summary>
    private Action restoreWindowLoaded = () => { };

    /// <summary>
    /// Keeps groups whose GroupType equals the current alarm type and, when QuickFilter has text,
    /// whose name contains the trimmed text, ignoring case. A group with a null name is dropped
    /// once a filter text is set.
    /// </summary>
    private bool GroupsFilter(object obj)
    {
        if (obj is not Group ret || CurrentAlarmType is null)
        {
            return false;
        }

        bool filter = ret.GroupType == CurrentAlarmType.GlobalType;

        if (string.IsNullOrWhiteSpace(QuickFilter) || !filter)
        {
            return filter;
        }
        else
        {
            return ret.Name?.IndexOf(QuickFilter.Trim(), StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
    }

    /// <summary>
    /// Keeps a device when it matches the quick filter text and, when a controller other than ID 0
    /// is chosen, when it sits on that controller with the same hardware type. For example, with
    /// QuickFilter "door" and a controller of ID 5, an item named "Front Door" passes only if its
    /// ControllerID is 5.
    /// </summary>
    private bool DeviceListFilter(object obj)
    {
        if (obj is not BaseHardwareClass ret || CurrentAlarmType is null)
        {
            return false;
        }

        // With no text and no controller chosen, every device passes.
        if (string.IsNullOrWhiteSpace(QuickFilter) && (FilterByController?.ID ?? 0) == 0)
        {
            return true;
        }

        // A null name makes the comparison null, which is not less than 0, so such an item is not
        // dropped by the text.
        if (!string.IsNullOrWhiteSpace(QuickFilter) && ret.Name?.IndexOf(QuickFilter.Trim(), StringComparison.InvariantCultureIgnoreCase) < 0)
        {
            return false;
        }

        if (FilterByController is null || FilterByController.ID == 0)
        {
            return true;
        }

        // Items not tied to a controller are kept even when a controller is chosen.
        if (obj is not BaseHardwareOnControllerClass bhorc)
        {
            return true;
        }

        return bhorc.ControllerID == FilterByController.ID && bhorc.HardwareType == FilterByController.HardwareType;
    }

    /// <summary>
    /// Builds a blank definition for the selected device, or clears CurrentDefinition when no
    /// device is selected. An ID of int.MaxValue marks it as new for Save and CancelButton_Click.
    /// </summary>
    private void PrepareNewDefinition()
    {
        if (SelectedDevice is not null)
        {
            // Clearing first runs the CurrentDefinition handler for the old definition, including
            // its unsaved-changes prompt, before the new one is built.
            CurrentDefinition = null;

            AlarmEventDefinition newDefinition = new AlarmEventDefinition
            {
                ID = int.MaxValue,
                ObjectID = SelectedDevice.ID,
                ObjectType = SelectedDevice.ObjectType,
                GroupType = (SelectedDevice as Group)?.GroupType ?? GlobalHardwareType.None,
                TenantID = SelectedDevice.TenantID
            };

            InitAlarm(newDefinition);

            // EndEdit then BeginEdit starts a fresh edit from the defaults set by InitAlarm, the
            // same way Save does after writing.
            newDefinition.EndEdit();
            newDefinition.BeginEdit();

            CurrentDefinition = newDefinition;
        }
        else
        {
            CurrentDefinition = null;
        }
    }

    /// <summary>
    /// Gives a new definition its defaults: the first acknowledgement and routing templates with an
    /// ID above 0 (0 when there are none), no sound (-1) and no pop-up. Both template sources must
    /// already be loaded, which the first CurrentAlarmChanged does.
    /// </summary>
    private void InitAlarm(AlarmEventDefinition def)
    {
        AlarmEventModels.AcknowledgementTemplate temp = ((ObservableCollection<AlarmEventModels.AcknowledgementTemplate>)AlarmAcknowledgementSource.Source).
                    FirstOrDefault(x => x.ID > 0);
        def.AcknowledgementTemplateID = (temp != null) ? temp.ID : 0;
        def.PlaySoundID = -1;
        def.ShowPopUp = false;

        AlarmEventModels.RoutingTemplate routeTemp = ((ObservableCollection<AlarmEventModels.RoutingTemplate>)RoutingTemplateSource.Source).
                                                                    FirstOrDefault(x => x.ID > 0);
        def.RoutingTemplateID = (routeTemp != null) ? routeTemp.ID : 0;
    }

    /// <summary>
    /// Reloads the device list after the letter changes and always uses DeviceListFilter, even when
    /// the current alarm type is a group type.
    /// </summary>
    private async Task SelectedCardholderLetterChanged()
    {
        if (!WindowLoaded)
        {
            return;
        }

        DevicesSource.Source = await LoadDevices(true);
        ListCollectionView devicesList = (ListCollectionView)DevicesSource.View;
        devicesList.CustomSort = new ByNameWithParentSorter();

        if (devicesList.Filter != DeviceListFilter)
        {
            devicesList.Filter = DeviceListFilter;
        }
        else
        {
            devicesList.Refresh();
        }
    }

    /// <summary>
    /// Handles a new device selection. It may ask to save the definition being left, then shows the
    /// new device's definitions and selects the first one, or a blank new one.
    /// </summary>
    private async Task SelectedDeviceChanged(BaseHardwareClass previous, BaseHardwareClass newValue)
    {
        // Reached while WindowLoaded is false, for example when a prompt below puts the previous
        // device back. The stored action then restores WindowLoaded and is cleared.
        if (!WindowLoaded)
        {
            restoreWindowLoaded.Invoke();
            restoreWindowLoaded = () => { };
            return;
        }

        // There is no prompt when there was no previous device, as on the first load.
        if (previous is not null && CurrentDefinition is not null && CurrentDefinition.HasChanges)
        {
            MessageBoxResult result = MessageBoxResult.No;

            if (SaveButton.Visibility is Visibility.Visible && SaveButton.IsEnabled)
            {
                result = ThemedMessageBox.Show("Alarm/Event Definition", "Do you want to save the changes you made to database?",
                           MessageBoxButton.YesNoCancel, MessageBoxResult.Yes,
                           new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                           {
                               Owner = Window.GetWindow(this),
                               ShowActivated = true,
                               AllowTextSelection = true,
                               WindowStartupLocation = WindowStartupLocation.CenterOwner
                           });
            }

            switch (result)
            {
                case MessageBoxResult.Cancel:
                    // Cancel keeps the old device. WindowLoaded is cleared so that the
                    // reassignment below returns early through restoreWindowLoaded, and the
                    // current definition stays as it is.
                    WindowLoaded = false;
                    restoreWindowLoaded = () => { WindowLoaded = true; };
                    await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        SelectedDevice = previous;
                    }));
                    return;
                case MessageBoxResult.Yes:
                    // Yes puts the old device back on a later dispatcher pass, saves its
                    // definition, and moves to the new device only when the save cleared the
                    // changes.
                    WindowLoaded = false;
                    await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(async () =>
                    {
                        SelectedDevice = previous;

                        await Save(null);
                        WindowLoaded = true;

                        if (!CurrentDefinition.HasChanges)
                        {
                            SelectedDevice = newValue;
                        }
                    }));
                    break;
                case MessageBoxResult.No:
                    // No discards the edits of the definition being left.
                    CurrentDefinition.CancelEdit();
                    CurrentDefinition.EndEdit();
                    break;
            }
        }

        // Cleared before the refreshes so that InputsFilter and the other views are not filtered
        // against the previous definition.
        CurrentDefinition = null;

        // RefreshFilters runs twice: here for the new SelectedDevice's tenant and type, and again
        // once a definition is chosen, because InputsFilter also reads CurrentDefinition.
        RefreshFilters();

        // EventListFilter reads SelectedDevice, so this refresh brings DefinedEventList to the new
        // device's definitions before the first one is picked.
        EventsSource.View.Refresh();
        if (SelectedDevice is not null && DefinedEventList.Items.Count > 0)
        {
            CurrentDefinition = DefinedEventList.Items[0] as AlarmEventDefinition;
        }
        else
        {
            PrepareNewDefinition();
        }
        RefreshFilters();

        // CancelEdit then BeginEdit leaves the chosen definition with no pending edits and in a
        // fresh edit.
        if (SelectedDevice is not null)
        {
            CurrentDefinition?.CancelEdit();
            CurrentDefinition?.BeginEdit();
        }
    }

    /// <summary>
    /// Re-runs the filters of the lookup views that depend on SelectedDevice or CurrentDefinition.
    /// It is skipped before the first load, when their sources may not be set yet.
    /// </summary>
    private void RefreshFilters()
    {
        if (!WindowLoaded)
        {
            return;
        }
        EventsListSource.View.Refresh();
        AlarmTimePeriodSource.View.Refresh();
        OutputTimePeriodSource.View.Refresh();
        InputTimePeriodSource.View.Refresh();
        HotCommandSource.View.Refresh();
        OutputsSource.View.Refresh();
        InputsSource.View.Refresh();
        RoutingTemplateSource.View.Refresh();

        // CamerasSource has no source, and so no view, when CCTV is not licensed.
        if (CamerasSource.View is not null)
        {
            CamerasSource.View.Refresh();
        }
    }

    /// <summary>
    /// Keeps the selected device's definitions: for a group, the group type and ID must match;
    /// otherwise the object type and ID must match. With no device selected, every definition is
    /// hidden.
    /// </summary>
    private bool EventListFilter(object obj)
    {
        if (obj is not AlarmEventDefinition def || SelectedDevice is null)
        {
            return false;
        }

        if (SelectedDevice is Group grp)
        {
            return grp.GroupType == def.GroupType && grp.ID == def.ObjectID;
        }
        return (SelectedDevice.ObjectType == def.ObjectType && SelectedDevice.ID == def.ObjectID);
    }

    /// <summary>
    /// Decides which event types the combo offers; with no device selected, everything is shown.
    /// For a group, an event type counts when its object type maps to the group's type. For the
    /// System entry, event types with ObjectType.None count as well.
    /// </summary>
    private bool EventDefinitionListFilter(object o)
    {
        if (o is not AlarmEventType set || SelectedDevice is null)
        {
            return true;
        }

        bool ret;

        if (SelectedDevice is Group grp)
        {
            ret = set.ObjectType.ObjectType2GlobalHardwareType() == grp.GroupType;
        }
        else if (SelectedDevice.ObjectType == ObjectType.SystemAdministration)
        {
            ret = SelectedDevice.ObjectType == set.ObjectType || set.ObjectType == ObjectType.None;
        }
        else
        {
            ret = SelectedDevice.ObjectType == set.ObjectType;
        }

        return ret;
    }

    /// <summary>
    /// Keeps input rows of the selected device's tenant or of tenant 0. It then shows only input
    /// groups when the definition links to an input group, and only plain inputs otherwise; rows
    /// with ObjectType.None, such as the blank row, stay in both cases.
    /// </summary>
    private bool InputsFilter(object o)
    {
        if (o is not BaseHardwareClass state)
        {
            return true;
        }

        // With no device selected, the comparison is false, so only tenant 0 rows pass.
        bool res = SelectedDevice?.TenantID == state.TenantID || state.TenantID == 0;
        if (!res)
        {
            return res;
        }

        AlarmEventDefinition def = CurrentDefinition;

        // False when there is no current definition, which shows the plain inputs.
        bool accessAlarm = def?.InputObjectType == ObjectType.InputGroup;

        if (state.ObjectType != ObjectType.None)
        {
            if (accessAlarm && state.ObjectType == ObjectType.InputGroup)
            {
                return true;
            }
            else
            {
                return (!accessAlarm && state.ObjectType != ObjectType.InputGroup);
            }
        }
        return true;
    }

    /// <summary>
    /// Tenant filter for routing templates, hot commands, outputs and cameras. A cardholder passes
    /// rows of any tenant in its Tenants list, other devices pass only rows of their own tenant,
    /// and tenant 0 rows always pass.
    /// </summary>
    private bool BaseHardwareClassFilter(object o)
    {
        if (o is not BaseHardwareClass bhc)
        {
            return true;
        }

        if (SelectedDevice is CardholderBase cb)
        {
            return (cb.Tenants?.Contains(bhc.TenantID) is true) || bhc.TenantID == 0;
        }

        return SelectedDevice?.TenantID == bhc.TenantID || bhc.TenantID == 0;
    }

    /// <summary>
    /// Keeps time periods listed for the selected device's tenant or for tenant 0. With no device,
    /// the lookup uses int.MaxValue, so only periods whose InTenantArray holds 0 or int.MaxValue
    /// remain.
    /// </summary>
    private bool TimePeriodFilter(object o)
    {
        if (o is not TimePeriod state)
        {
            return true;
        }

        return state.InTenantArray.Contains(SelectedDevice?.TenantID ?? int.MaxValue) || state.InTenantArray.Contains(0);
    }

    /// <summary>
    /// Opens the event source picker for the current definition, preset with its current source,
    /// and writes the chosen source back through the callback.
    /// </summary>
    private async void EventSourceButton_Click(object sender, RoutedEventArgs e)
    {
        EventFilterSettings settings = new EventFilterSettings(CardholderFistLetter.A)
        {
            EventCategory = CurrentDefinition.EventSourceObjectType.GetFilterCategory()
        };

        // For a cardholder source, the cardholder is fetched first so the picker opens on that
        // cardholder's first-letter page; if none is found, letter A is used.
        if (settings.EventCategory is FilterCategory.Cardholder)
        {
            try
            {
                treeForm.LongTask.Start(LongTaskType.LoadCardholderInfo);
                Cardholder cardholder = await cardholders.Get(CurrentDefinition.EventSourceID);

                if (cardholder is not null)
                {
                    settings.CardholderLetter = cardholder.LetterID.ToEnum<CardholderFistLetter>();
                }
                else
                {
                    settings.CardholderLetter = CardholderFistLetter.A;
                }

                treeForm.LongTask.Finish(LongTaskType.LoadCardholderInfo);
            }
            catch (Exception exc)
            {
                // The long task is finished on failure too, and the error is reported; the picker
                // still opens afterwards.
                treeForm.LongTask.Finish(LongTaskType.LoadCardholderInfo);

                this.RequestErrorParce(exc);
            }
        }

        settings.ObjectID = CurrentDefinition.EventSourceID;
        settings.ObjectType = CurrentDefinition.EventSourceObjectType;

        // The callback copies the picked source into the definition. Category Any stores the name
        // "Any" with ObjectType.None; other categories store a name such as "Category: Object
        // name". FilterByTenant is -1 when there is no current definition.
        ModalWindows.EventsFilter filter = new ModalWindows.EventsFilter(settings, (setting) =>
        {
            CurrentDefinition.EventSourceID = settings.ObjectID;

            if (settings.EventCategory is FilterCategory.Any)
            {
                CurrentDefinition.SourceName = "Any";
                CurrentDefinition.EventSourceObjectType = ObjectType.None;
            }
            else
            {
                CurrentDefinition.SourceName = $"{settings.EventCategory}: {settings.ObjectName}";
                CurrentDefinition.EventSourceObjectType = settings.ObjectType;
            }
        }, false, globalData)
        { Title = "Event Source", FilterByTenant = CurrentDefinition?.TenantID ?? -1 };
        // Shown as a child modal of the hosting window, so the definition only changes when the
        // callback runs.
        Window.GetWindow(this).ShowChildModal(filter);
    }

    /// <summary>
    /// Clears the input combo's SelectedValue binding, refreshes the filtered inputs and binds the
    /// combo again to InputObject. SelectedValue binds two-way by default, so without this the
    /// refresh could write a changed selection back to the definition.
    /// </summary>
    private void LinkToInput_Checked(object sender, RoutedEventArgs e)
    {
        BindingOperations.ClearBinding(InputList, Selector.SelectedValueProperty);

        (InputsSource.View as ListCollectionView)?.Refresh();

        Binding binding = new Binding($"{nameof(AlarmEventDefinition.InputObject)}");
        InputList.SetBinding(Selector.SelectedValueProperty, binding);
    }

    /// <summary>
    /// Keys for the tree form's LongTask Start and Finish calls; each Start in this class has a
    /// matching Finish with the same key.
    /// </summary>
    private enum LongTaskType
    {
        InitialLoad,
        LoadCardholders,
        LoadAlarmEventDefinition,
        LoadAlarmEventName,
        SaveAlarmEventDefinition,
        DeleteAlarmEventDifinition,
        LoadDCDOutputs,
        LoadCardholderInfo
    }

    /// <summary>
    /// Opens a dialog listing all definitions and, when one is picked, switches the alarm type, the
    /// device and the definition to it.
    /// </summary>
    private async void DefinedAlarmsEvents_Click(object sender, RoutedEventArgs e)
    {
        Window window = Window.GetWindow(this);

        // The dialog gets the same lookup collections so it can resolve the IDs stored in each
        // definition, and it shares eventsSourceCollection with this screen.
        AlarmEventDevinitionList list = new AlarmEventDevinitionList(
            (ObservableCollection<AlarmEventModels.AlarmSound>)PlaySoundsSource.Source,
            (ObservableCollection<AlarmEventModels.AcknowledgementTemplate>)AlarmAcknowledgementSource.Source,
            timePeriodList, (AlarmEventViewModels.ComboItem[])OutputsSource.Source, OutputCommands,
            (AlarmEventViewModels.ComboItem[])InputsSource.Source, InputCommands,
            (ObservableCollection<AlarmEventModels.RoutingTemplate>)RoutingTemplateSource.Source,
            (ObservableCollection<HotCommand>)HotCommandSource.Source);

        list.EventsSource.Source = eventsSourceCollection;

        ListCollectionView defList = (ListCollectionView)list.EventsSource.View;
        defList.SortDescriptions.Clear();
        defList.SortDescriptions.Add(new SortDescription { PropertyName = "Name", Direction = ListSortDirection.Ascending });

        list.Icon = window.Icon;
        list.Owner = window;
        if (list.ShowDialog() == true)
        {
            AlarmEventDefinition selected = list.SelectedDefinition;

            AlarmEventViewModels.AlarmType alarmType;
            // A definition on an input group is matched to the group entry for its GroupType; any
            // other definition is matched to the non-group entry for its object type. If no entry
            // fits, nothing changes.
            if (selected?.ObjectType is ObjectType.InputGroup)
            {
                alarmType = AlarmTypeList.FirstOrDefault(x => x.GlobalType == selected?.GroupType && x.isGroup);
            }
            else
            {
                alarmType = AlarmTypeList.FirstOrDefault(x => x.GlobalType ==
                    (selected?.ObjectType ?? ObjectType.None).ObjectType2GlobalHardwareType() && !x.isGroup);
            }

            if (alarmType is null)
            {
                return;
            }

            // While this flag is set, the property handlers skip their work, so the load and the
            // device change below run once, in this order, under this method's control.
            SelectAlarmProgramatically = true;
            CurrentAlarmType = alarmType;

            await CurrentAlarmChanged();

            var old = SelectedDevice;

            var devices = DevicesSource.Source as ObservableCollection<BaseHardwareClass>;
            // The device is looked up by ID and ObjectType in the reloaded list; if it is not
            // there, the flag is cleared and the selection stays as it was.
            BaseHardwareClass newDevice = devices?.FirstOrDefault(x => x.ID == selected?.ObjectID && x.ObjectType == selected.ObjectType);

            if (newDevice is null)
            {
                SelectAlarmProgramatically = false;
                return;
            }

            // Setting null first makes sure SelectedDevice really changes even when the same
            // device was already selected.
            SelectedDevice = null;
            SelectedDevice = newDevice;
            await SelectedDeviceChanged(old, SelectedDevice);

            // The picked definition is set last, after SelectedDeviceChanged has chosen the
            // device's first definition. Its own property handler is not skipped by the flag.
            CurrentDefinition = selected;

            SelectAlarmProgramatically = false;
        }
    }

    private void NewButton_Click(object sender, RoutedEventArgs e)
    {
        PrepareNewDefinition();
    }

    /// <summary>
    /// Reverts the current definition. With no saved definitions, its edits are reset; a new,
    /// unsaved one (ID int.MaxValue) is replaced by the first saved definition; a saved one has its
    /// edits reset.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        if (CurrentDefinition is null)
        {
            return;
        }

        if (DefinedEventList.Items.Count == 0)
        {
            CurrentDefinition.CancelEdit();
            CurrentDefinition.BeginEdit();
        }
        else
        {
            if (CurrentDefinition.ID == int.MaxValue)
            {
                CurrentDefinition = DefinedEventList.Items[0] as AlarmEventDefinition;
            }
            else
            {
                CurrentDefinition.CancelEdit();
                CurrentDefinition.BeginEdit();
            }
        }
    }

    private async void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        await Save(null);
    }

    /// <summary>
    /// Pushes each combo's selected value to its source so that binding validation runs. The event
    /// combo is always checked and the others only when enabled or editable; all checks run even
    /// after one fails.
    /// </summary>
    public bool Validate()
    {
        bool res = true;

        BindingExpression eventList = EventListCombo.GetBindingExpression(Selector.SelectedValueProperty);
        eventList.UpdateSource();
        if (eventList.HasError)
        {
            res = false;
        }

        if (RoutingTemplateList.IsEnabled)
        {
            BindingExpression routingList = RoutingTemplateList.GetBindingExpression(Selector.SelectedValueProperty);
            routingList.UpdateSource();
            if (routingList.HasError)
            {
                res = false;
            }
        }

        if (AlarmAcknowledgementTemplate.IsEnabled)
        {
            BindingExpression alarmAck = AlarmAcknowledgementTemplate.GetBindingExpression(Selector.SelectedValueProperty);
            alarmAck.UpdateSource();
            if (alarmAck.HasError)
            {
                res = false;
            }
        }

        if (OutputActionList.IsEditable)
        {
            BindingExpression outputAction = OutputActionList.GetBindingExpression(Selector.SelectedValueProperty);
            outputAction.UpdateSource();
            if (outputAction.HasError)
            {
                res = false;
            }
        }

        if (InputActionList.IsEditable)
        {
            BindingExpression inputAction = InputActionList.GetBindingExpression(Selector.SelectedValueProperty);
            inputAction.UpdateSource();
            if (inputAction.HasError)
            {
                res = false;
            }
        }
        return res;
    }

    /// <summary>
    /// Validates CurrentDefinition and writes it to the server, then updates the GlobalData sets
    /// for its ID and starts a fresh edit. Nothing happens when there is no definition or
    /// validation fails; on a server error, the error is reported and the edit is left as it is.
    /// </summary>
    private async Task Save(Action action)
    {
        if (CurrentDefinition is null)
        {
            return;
        }

        if (!Validate())
        {
            return;
        }

        treeForm.LongTask.Start(LongTaskType.SaveAlarmEventDefinition);
        // Captured before the add, because Add replaces the ID with the one returned by the
        // server.
        bool newDefinition = CurrentDefinition.ID == int.MaxValue;
        try
        {
            // The live-video pop-up needs an alarm with a camera, and the pop-up needs an alarm,
            // so both flags are cleared otherwise before sending.
            if (!CurrentDefinition.IsAlarm || CurrentDefinition.CameraID == 0)
            {
                CurrentDefinition.PopupLiveVideo = false;
            }

            if (!CurrentDefinition.IsAlarm)
            {
                CurrentDefinition.ShowPopUp = false;
            }

            if (newDefinition)
            {
                // The name combines the device and the event. For example, a device with
                // NameWithParent "Gate 1" and the event "Forced" give "Gate 1 - Forced".
                CurrentDefinition.Name = $"{SelectedDevice?.NameWithParent ?? string.Empty} - {((AlarmEventType)EventListCombo.SelectedItem).Name}";
                CurrentDefinition.ID = await alarmEventDefinitions.Add(CurrentDefinition);
                // Adding to eventsSourceCollection makes the new definition appear in
                // DefinedEventList, where it is then selected.
                eventsSourceCollection?.Add(CurrentDefinition);
                DefinedEventList.SelectedItem = CurrentDefinition;
            }
            else
            {
                CurrentDefinition.Name = $"{SelectedDevice?.NameWithParent ?? string.Empty} - {((AlarmEventType)EventListCombo.SelectedItem).Name}";

                await alarmEventDefinitions.Update(CurrentDefinition);
            }
        }
        catch (Exception e)
        {
            treeForm.LongTask.Finish(LongTaskType.SaveAlarmEventDefinition);
            this.RequestErrorParce(e);
            return;
        }

        treeForm.LongTask.Finish(LongTaskType.SaveAlarmEventDefinition);

        // For an existing definition, the old entries for its ID are removed first; then each set
        // gets the ID again only when the current settings call for it. For example, turning
        // ShowPopUp off removes the ID from PopUpAlarms and does not add it back.
        if (!newDefinition && globalData.SoundAlarms.ContainsKey(CurrentDefinition.ID))
        {
            globalData.SoundAlarms.Remove(CurrentDefinition.ID);
        }
        if (!newDefinition && globalData.PopUpAlarms.Contains(CurrentDefinition.ID))
        {
            globalData.PopUpAlarms.Remove(CurrentDefinition.ID);
        }
        if (!newDefinition && globalData.PopupLiveVideo.Contains(CurrentDefinition.ID))
        {
            globalData.PopupLiveVideo.Remove(CurrentDefinition.ID);
        }
        // A PlaySoundID of -1 means no sound, so only values above it are stored against the ID.
        if (CurrentDefinition.PlaySoundID > -1)
        {
            globalData.SoundAlarms.Add(CurrentDefinition.ID, CurrentDefinition.PlaySoundID);
        }
        if (CurrentDefinition.ShowPopUp)
        {
            globalData.PopUpAlarms.Add(CurrentDefinition.ID);
        }
        if (CurrentDefinition.PopupLiveVideo)
        {
            globalData.PopupLiveVideo.Add(CurrentDefinition.ID);
        }

        // EndEdit then BeginEdit makes the saved state the starting point of the next edit.
        CurrentDefinition.EndEdit();
        CurrentDefinition.BeginEdit();

        // Every call in this class passes null.
        action?.Invoke();
    }

    /// <summary>
    /// Deletes the current definition after a Yes answer, removes it from the list, then selects
    /// the next one or a blank new one. A definition with ID 0 is not deleted.
    /// </summary>
    private async void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        if (CurrentDefinition is null || CurrentDefinition.ID == 0)
        {
            return;
        }

        if (ThemedMessageBox.Show("Alarm\\Event definition deleting...", "Do you really want to delete definition?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) is not MessageBoxResult.Yes)
        {
            return;
        }

        treeForm.LongTask.Start(LongTaskType.DeleteAlarmEventDifinition);
        try
        {
            await alarmEventDefinitions.Delete(CurrentDefinition.ID);
            // Removing it from the shared collection also drops it from DefinedEventList before
            // the next definition is picked.
            eventsSourceCollection?.Remove(CurrentDefinition);
            treeForm.LongTask.Finish(LongTaskType.DeleteAlarmEventDifinition);
        }
        catch (Exception exc)
        {
            treeForm.LongTask.Finish(LongTaskType.DeleteAlarmEventDifinition);
            this.RequestErrorParce(exc);
            return;
        }

        // With no definitions left for the device, a new blank definition is prepared; otherwise
        // the first remaining one is shown.
        if (DefinedEventList.Items.Count == 0)
        {
            PrepareNewDefinition();
        }
        else
        {
            CurrentDefinition = DefinedEventList.Items[0] as AlarmEventDefinition;
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Closes the dock panel whose name equals the page's UIInterface name; nothing happens if no
    /// main window or no such panel is found.
    /// </summary>
    private void Close()
    {
        IMainWindow mainWindow = WindowExtention.GetMainWindow(this);

        if (mainWindow is null)
        {
            return;
        }

        LayoutPanel item = mainWindow.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == UIInterface.SystemAdministrationAlarmEventDefinitions.ToString());

        if (item is null)
        {
            return;
        }

        mainWindow.DockManager.DockController.Close(item);
    }

    #region Load Methods

    /// <summary>
    /// Picks the device load for the current alarm type. Group types load all groups, which
    /// GroupsFilter then narrows; System returns fixed entries; an unknown or missing type gives an
    /// empty list. forLeftList is passed on to the input and output loads.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> LoadDevices(bool forLeftList)
    {
        Task<ObservableCollection<BaseHardwareClass>> res = null;

        if (CurrentAlarmType?.isGroup is true)
        {
            res = operatorCommandHelper.Load_Groups(AllowedHardwarwareType, treeForm, treeForm, []);
        }
        else
        {
            switch (CurrentAlarmType?.GlobalType)
            {
                case GlobalHardwareType.Controllers:
                    res = Load_Controllers();
                    break;
                case GlobalHardwareType.Doors:
                    res = Load_Doors();
                    break;
                case GlobalHardwareType.Elevators:
                    res = Load_Elevators();
                    break;
                case GlobalHardwareType.Readers:
                    res = Load_Readers();
                    break;
                case GlobalHardwareType.Inputs:
                    res = Load_Inputs(forLeftList);
                    break;
                case GlobalHardwareType.Outputs:
                    res = Load_Outputs(forLeftList);
                    break;
                case GlobalHardwareType.Floors:
                    res = Load_Floors();
                    break;
                case GlobalHardwareType.RCDs:
                    res = Load_RCDs();
                    break;
                case GlobalHardwareType.ElevatorCars:
                    res = Load_ElevatorCars();
                    break;
                case GlobalHardwareType.DMPSystems:
                    res = Load_DMPs();
                    break;
                case GlobalHardwareType.Intercom2N:
                    res = Load_Intercom2Ns();
                    break;
                // System offers one entry with ObjectType.SystemAdministration, plus a camera
                // system entry when CCTV is licensed; both have ID 0.
                case GlobalHardwareType.Server:
                    ObservableCollection<BaseHardwareClass> all = new ObservableCollection<BaseHardwareClass>
                    {
                        new BaseHardwareClass
                        {
                            ID = 0,
                            HardwareType = HardwareType.None,
                            ObjectType = ObjectType.SystemAdministration,
                            Name = "System"
                        }
                    };
                    if (IsCctvEnabled)
                    {
                        all.Add(new BaseHardwareClass
                        {
                            ID = 0,
                            HardwareType = HardwareType.None,
                            ObjectType = ObjectType.VmsCamera,
                            Name = "CCTV System"
                        });
                    }
                    res = Task.FromResult(all);
                    break;
                default:
                    res = Task.FromResult(new ObservableCollection<BaseHardwareClass>());
                    break;
            }
        }
        return res;
    }

    /// <summary>
    /// Adds one "All ..." entry with ID 0 for each allowed hardware type and passes these to the
    /// helper's controller load together with the allowed types.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Controllers()
    {
        List<BaseHardwareClass> allHarwClass = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Controllers",
                HardwareType = HardwareType.DCD,
                ObjectType = ObjectType.DCD
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Assa Abloy Controllers",
                HardwareType = HardwareType.AssaAbloy,
                ObjectType = ObjectType.AssaAbloyNet2
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.VingCard))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Ving Card Controllers",
                HardwareType = HardwareType.VingCard,
                ObjectType = ObjectType.VingCardOrigo
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Salto))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Salto Controllers",
                HardwareType = HardwareType.Salto,
                ObjectType = ObjectType.SaltoSite
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Allegion))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Allegion Controllers",
                HardwareType = HardwareType.Allegion,
                ObjectType = ObjectType.AllegionProgrammingStation
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mercury Controllers",
                HardwareType = HardwareType.Mercury,
                ObjectType = ObjectType.MercurySoftApplication
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Atma))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Atma Sites",
                HardwareType = HardwareType.Atma,
                ObjectType = ObjectType.AtmaSite
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.ObjectManagement))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Object Management Controllers",
                HardwareType = HardwareType.ObjectManagement,
                ObjectType = ObjectType.ObjectService
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Odroid))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Odroid Controllers",
                HardwareType = HardwareType.Odroid,
                ObjectType = ObjectType.OdroidController
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MqttController))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mqtt Controllers",
                HardwareType = HardwareType.MqttController,
                ObjectType = ObjectType.MqttController
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Lanlato))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Lanlato Controllers",
                HardwareType = HardwareType.Lanlato,
                ObjectType = ObjectType.LanlatoController
            });
        }

        // These entries are passed as the helper's extra items; which devices it loads depends on
        // AllowedHardwarwareType.
        return operatorCommandHelper.Load_Controllers(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern as Load_Controllers, with one "All ..." door entry of ID 0 for each allowed
    /// hardware type that has doors.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Doors()
    {
        List<BaseHardwareClass> allHarwClass = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Doors",
                HardwareType = HardwareType.DCD,
                ObjectType = ObjectType.Door
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Assa Abloy Door",
                HardwareType = HardwareType.AssaAbloy,
                ObjectType = ObjectType.AssaAbloyNet2Door
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.VingCard))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Ving Card Door",
                HardwareType = HardwareType.VingCard,
                ObjectType = ObjectType.VingCardDoor
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Salto))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Salto Door",
                HardwareType = HardwareType.Salto,
                ObjectType = ObjectType.SaltoDoor
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Allegion))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Allegion Door",
                HardwareType = HardwareType.Allegion,
                ObjectType = ObjectType.AllegionDoor
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mercury Door",
                HardwareType = HardwareType.Mercury,
                ObjectType = ObjectType.MercuryDoor
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Odroid))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Odroid Door",
                HardwareType = HardwareType.Odroid,
                ObjectType = ObjectType.OdroidDoor
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MqttController))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mqtt Door",
                HardwareType = HardwareType.MqttController,
                ObjectType = ObjectType.MqttDoor
            });
        }

        return operatorCommandHelper.Load_Doors(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern for elevators, covering two hardware types.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Elevators()
    {
        List<BaseHardwareClass> allHarwClass = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Elevators",
                HardwareType = HardwareType.DCD,
                ObjectType = ObjectType.Elevator
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mercury Elevators",
                HardwareType = HardwareType.Mercury,
                ObjectType = ObjectType.MercuryElevator
            });
        }
        return operatorCommandHelper.Load_Elevators(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern for readers, covering three hardware types.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Readers()
    {
        List<BaseHardwareClass> allHarwClass = [];
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Assa Abloy Readers",
                HardwareType = HardwareType.AssaAbloy,
                ObjectType = ObjectType.AssaAbloyNet2Reader
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mercury Readers",
                HardwareType = HardwareType.Mercury,
                ObjectType = ObjectType.MercuryReader
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.ObjectManagement))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Object Management Readers",
                HardwareType = HardwareType.ObjectManagement,
                ObjectType = ObjectType.ObjectReader
            });
        }
        return operatorCommandHelper.Load_Readers(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Builds the input choices for the definition editor: a blank row, all inputs and the input
    /// groups. Union then drops duplicates, keeping that order.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> LoadInputs()
    {
        List<BaseHardwareClass> all =
        [
            new BaseHardwareClass
            {
                ID = 0,
                Name = ""
            }
        ];

        ObservableCollection<BaseHardwareClass> inputsList = null;
        IEnumerable<BaseHardwareClass> groups = null;

        // Both loads run together, and the merged collection is built once both continuations have
        // stored their results.
        var t = Task.WhenAll(new List<Task>
        {
            operatorCommandHelper.Load_Inputs(AllowedHardwarwareType, treeForm, treeForm, []).ContinueWith(t =>
            {
                if (t.IsCompleted)
                {
                    inputsList = t.Result ?? [];
                }
                else
                {
                    inputsList = [];
                }
            }),
            operatorCommandHelper.Load_Groups(AllowedHardwarwareType, treeForm, treeForm, []).ContinueWith(t =>
            {
                if (t.IsCompleted)
                {
                    // Only groups with GroupType Inputs are kept; every loaded item is cast to
                    // Group.
                    groups = (t.Result ?? []).Cast<Group>().Where(x => x.GroupType is GlobalHardwareType.Inputs);
                }
                else
                {
                    groups = [];
                }
            })
        }).ContinueWith(t => new ObservableCollection<BaseHardwareClass>(all.Union(inputsList).Union(groups)));

        return t;
    }
    /// <summary>
    /// For the left list it adds "All ..." entries, with their alarm object types, for the allowed
    /// hardware types; for any other use it adds only a blank row.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Inputs(bool forLeftList)
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (!forLeftList)
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = ""
            });
        }

        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (forLeftList)
            {
                allHarwClass.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "All DCD Door Alarms",
                    ObjectType = ObjectType.DoorStateAlarm,
                    HardwareType = HardwareType.DCD
                });
            }

            if (forLeftList)
            {
                allHarwClass.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "All DCD Elevator Alarms",
                    ObjectType = ObjectType.ElevatorStateAlarm,
                    HardwareType = HardwareType.DCD
                });
            }
        }

        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            if (forLeftList)
            {
                allHarwClass.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "All Mercury Inputs",
                    HardwareType = HardwareType.Mercury,
                    ObjectType = ObjectType.MercuryInput
                });
            }
        }
        return operatorCommandHelper.Load_Inputs(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern as Load_Inputs for outputs: "All ..." entries for the left list, a blank row
    /// otherwise.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Outputs(bool forLeftList)
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (!forLeftList)
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = ""
            });
        }

        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (forLeftList)
            {
                allHarwClass.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "All DCD RCD Relays",
                    ObjectType = ObjectType.RCD,
                    HardwareType = HardwareType.DCD
                });
            }
        }

        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            if (forLeftList)
            {
                allHarwClass.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "All Mercury Outputs",
                    HardwareType = HardwareType.Mercury,
                    ObjectType = ObjectType.MercuryOutput
                });
            }
        }
        return operatorCommandHelper.Load_Outputs(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern for floors, covering two hardware types.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Floors()
    {
        List<BaseHardwareClass> allHarwClass = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Floors",
                ObjectType = ObjectType.DCDFloor,
                HardwareType = HardwareType.DCD
            });
        }
        if (AllowedHardwarwareType.Contains(HardwareType.Mercury))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All Mercury Floors",
                HardwareType = HardwareType.Mercury,
                ObjectType = ObjectType.MercuryFloor
            });
        }

        return operatorCommandHelper.Load_Floors(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Adds one "All ..." entry for the DCD type when it is allowed.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_RCDs()
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Rcds",
                ObjectType = ObjectType.Rcd,
                HardwareType = HardwareType.DCD
            });
        }

        return operatorCommandHelper.Load_Rcd(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Same pattern for elevator cars, with a single "All ..." entry when DCD is allowed.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_ElevatorCars()
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DCD Elevator Cars",
                ObjectType = ObjectType.ElevatorCar,
                HardwareType = HardwareType.DCD
            });
        }

        return operatorCommandHelper.Load_ElevatorCars(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// When the DMP type is allowed, three "All ..." entries of ID 0 are added: panels, areas and
    /// zones, each with its own object type.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_DMPs()
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (AllowedHardwarwareType.Contains(HardwareType.DMP))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DMP Panels",
                ObjectType = ObjectType.DMP,
                HardwareType = HardwareType.DMP
            });
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DMP Areas",
                ObjectType = ObjectType.DMPArea,
                HardwareType = HardwareType.DMP
            });
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All DMP Zones",
                ObjectType = ObjectType.DMPInput,
                HardwareType = HardwareType.DMP
            });
        }

        return operatorCommandHelper.Load_DMPDevices(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    /// <summary>
    /// Adds one "All ..." intercom entry when the Intercom2N type is allowed.
    /// </summary>
    private Task<ObservableCollection<BaseHardwareClass>> Load_Intercom2Ns()
    {
        List<BaseHardwareClass> allHarwClass = [];

        if (AllowedHardwarwareType.Contains(HardwareType.Intercom2N))
        {
            allHarwClass.Add(new BaseHardwareClass
            {
                ID = 0,
                Name = "All 2N Intercoms",
                ObjectType = ObjectType.Intercom2N,
                HardwareType = HardwareType.Intercom2N
            });
        }

        return operatorCommandHelper.Load_Intecrom2Ns(AllowedHardwarwareType, treeForm, treeForm, allHarwClass);
    }
    #endregion
}
