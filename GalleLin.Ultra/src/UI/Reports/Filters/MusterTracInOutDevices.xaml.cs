/*
 * A WPF report filter lets the user choose incoming and outgoing devices, either as two device
 * groups or as two checked door lists. LoadData fills both group combo boxes from one shared group
 * collection and restores earlier choices, taken from saved defaults or from a key/value map. It
 * then loads controllers and doors on the dispatcher, builds two labelled copies of the door list
 * and re-checks saved devices. The radio buttons choose which copy feeds the in and out lists, and
 * a group's members are fetched once per group ID when it is first selected. ValidateFilterValues
 * toggles error text blocks, and the public properties expose the current choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Reports.Filters.Models;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class MusterTracInOutDevices: UserControl, IReportFilter, System.ComponentModel.INotifyPropertyChanged, IMusterTracInOutDevices
    {
        /// <summary>
        /// Gives 1 for _DoorSiteRadioButton, 2 for _SiteDoorRadioButton and 0 otherwise; 0 means
        /// group mode, where the door lists are ignored.
        /// </summary>
        public byte DevicesSource
        {
            get
            {
                if (_DoorSiteRadioButton.IsChecked == true)
                    return 1;
                if (_SiteDoorRadioButton.IsChecked == true)
                    return 2;
                return 0;
            }
        }

        /// <summary>
        /// An empty or non-int selection yields int.MaxValue, so two empty combo boxes compare
        /// equal and fail the different-groups check in ValidateFilterValues.
        /// </summary>
        public int InDeviceGroup
        {
            get
            {
                if (_DeviceInGroupsComboBox.SelectedValue is not int value)
                    return int.MaxValue;
                return value;
            }
        }

        public int OutDeviceGroup
        {
            get
            {
                if (_DeviceOutGroupsComboBox.SelectedValue is not int value)
                    return int.MaxValue;
                return value;
            }
        }

        /// <summary>
        /// Checked entries of the in list as (ID, ObjectType) pairs, or an empty list in group
        /// mode.
        /// </summary>
        public List<Tuple<int, GalleLin.Common.ObjectType>> InDevices
        {
            get => _GetCheckedDevices(InDoorCheckList.SelectedItems);
        }

        public List<Tuple<int, GalleLin.Common.ObjectType>> OutDevices
        {
            get => _GetCheckedDevices(OutDoorCheckList.SelectedItems);
        }

        /// <summary>
        /// Returns an empty list in group mode, on null, or when the selection collection is not an
        /// ObservableCollection&lt;object&gt;. Entries that are not BaseHardwareClass are dropped,
        /// so a checked door with ID 12 becomes one pair (12, its ObjectType).
        /// </summary>
        private List<Tuple<int, GalleLin.Common.ObjectType>> _GetCheckedDevices(IList selectedItems)
        {
            if(DevicesSource == 0 || selectedItems == null)
                return new List<Tuple<int, GalleLin.Common.ObjectType>>();
            if (selectedItems is not ObservableCollection<object> items)
                return new List<Tuple<int, GalleLin.Common.ObjectType>>();
            return items.OfType<BaseHardwareClass>().Select(d => new Tuple<int, GalleLin.Common.ObjectType>(d.ID, d.ObjectType)).ToList();
        }

        /// <summary>
        /// All four view sources are created in the constructor before InitializeComponent, so XAML
        /// bindings to them find instances.
        /// </summary>
        public CollectionViewSource DeviceInGroups { get; set; }

        public CollectionViewSource DeviceOutGroups { get; set; }
        public CollectionViewSource InDoors { get; set; }

        public CollectionViewSource OutDoors { get; set; }

        private readonly SynchronizationContext _SynchronizationContext;

        private readonly GlobalData _GlobalData;

        private readonly IOperatorCommandHelper _OperatorCommandHelper;

        /// <summary>
        /// Both lists hold the same doors with the same ID and ObjectType and differ only in Name:
        /// "door / controller" here and "controller / door" in _Site2Door. LoadData replaces them
        /// with new lists, so callers holding an older reference keep the older list.
        /// </summary>
        private List<BaseHardwareClass> _Door2Site = new List<BaseHardwareClass>();
        private List<BaseHardwareClass> _Site2Door = new List<BaseHardwareClass>();

        private object _LoadDoor2SiteLocker = new object();

        public MusterTracInOutDevices(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper)
        {
            _GlobalData = globalData;
            _OperatorCommandHelper = operatorCommandHelper;
            DeviceInGroups = new CollectionViewSource();
            DeviceOutGroups = new CollectionViewSource();
            InDoors = new CollectionViewSource();
            OutDoors = new CollectionViewSource();

            InitializeComponent();
            _SynchronizationContext = SynchronizationContext.Current;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// All three checks run on every call, so each error text block shows or hides in one pass.
        /// The group check passes outside group mode, or when the two selected group IDs differ.
        /// For example, in group mode with both combos on group 5, the first error shows and the
        /// result is false.
        /// </summary>
        public bool ValidateFilterValues()
        {
            bool result = true;
            bool isValidateGroups = DevicesSource != 0 || InDeviceGroup != OutDeviceGroup;
            _DeviceGroupInvalidTextBlock.Visibility = isValidateGroups ? Visibility.Collapsed : Visibility.Visible;
            if (isValidateGroups)
            {
                // Overlapping members are checked only once the two groups are known to differ.
                isValidateGroups = _ValidateInOutGroupsWithTheSaveDoors();
                _DeviceGroupInvalid2TextBlock.Visibility = isValidateGroups ? Visibility.Collapsed : Visibility.Visible;
                if(!isValidateGroups)
                    result = false;
            }
            else
            {
                result = false;
            }
            // && binds tighter than ||, so group mode always passes, and list mode needs at least
            // one checked item in both lists.
            bool isValidateDevices = DevicesSource == 0 || InDoorCheckList.SelectedItems.Count > 0 && OutDoorCheckList.SelectedItems.Count > 0;
            _DevicesListInvalidTextBlock.Visibility = isValidateDevices ? Visibility.Collapsed : Visibility.Visible;
            if (!isValidateDevices)
                result = false;
            return result;
        }

        /// <summary>
        /// Only group mode is checked. Missing groups or unloaded member lists count as valid, so
        /// the check is only as complete as the members loaded so far. Intersect uses the element
        /// type's default equality, and the message names the first shared device.
        /// </summary>
        private bool _ValidateInOutGroupsWithTheSaveDoors()
        {
            if (DevicesSource != 0)
                return true;

            Group? inGroup = _DeviceInGroupsComboBox.SelectedItem as Group;
            Group? outGroup = _DeviceOutGroupsComboBox.SelectedItem as Group;
            if (inGroup == null || outGroup == null
                || inGroup.Objects == null || outGroup.Objects == null)
                return true;
            var intersect = inGroup.Objects.Intersect(outGroup.Objects);
            if (!intersect.Any())
                return true;

            _DeviceGroupInvalid2TextBlock.Text = $"The device {intersect.First().Name} in the Outgoing Device Group is also included in the Incoming Device Group. Please select another Outgoing Device Group.";
            return false;
        }

        /// <summary>
        /// Returns silently when the control has no ITreeForm parent, because loading and progress
        /// display go through it. Both combos share one groups collection, but each
        /// CollectionViewSource keeps its own sorted view.
        /// </summary>
        public async Task LoadData(Dictionary<string, string> values = null)
        {
            var treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null)
                return;
            treeForm.LongTask?.Start(LongTaskType.LoadItems);
            try
            {
                var allowedHardwareTypes = _OperatorCommandHelper.GetAllowedHardwareTypes();
                ObservableCollection<BaseHardwareClass> items = await _OperatorCommandHelper.Load_Groups(allowedHardwareTypes, treeForm, treeForm, new List<BaseHardwareClass>());
                DeviceInGroups.Source = items;
                DeviceOutGroups.Source = items;
                _SetNameSorter(DeviceInGroups);
                _SetNameSorter(DeviceOutGroups);

                MusterTracFilterDefaultValues? settings = null;

                try
                {
                    // With no passed values, the saved defaults are used. Otherwise each key is
                    // read with 0 as its fallback, so a missing "DevicesSource" selects group
                    // mode.
                    if (values == null || values.Count == 0)
                    {
                        settings = MusterTracFilterDefaultValues.Load();
                    }
                    else
                    {
                        settings = new MusterTracFilterDefaultValues();
                        settings.DevicesSource = (byte)ReportFilterHelper.Instance.GetInt(values, "DevicesSource", 0);
                        settings.InDeviceGroup = ReportFilterHelper.Instance.GetInt(values, "InGroupID", 0);
                        settings.OutDeviceGroup = ReportFilterHelper.Instance.GetInt(values, "OutGroupID", 0);
                        settings.InDevices = ReportFilterHelper.Instance.GetString(values, "InDevices");
                        settings.OutDevices = ReportFilterHelper.Instance.GetString(values, "OutDevices");
                    }

                    // Checking a radio button fires its Checked handler, and setting SelectedValue
                    // fires the group selection handler, which may start a member load.
                    switch (settings.DevicesSource)
                    {
                        case 1:
                            _DoorSiteRadioButton.IsChecked = true;
                            break;
                        case 2:
                            _SiteDoorRadioButton.IsChecked = true;
                            break;
                        default:
                            _DeviceGroupRadioButton.IsChecked = true;
                            break;
                    }

                    _DeviceInGroupsComboBox.SelectedValue = settings.InDeviceGroup;
                    _DeviceOutGroupsComboBox.SelectedValue = settings.OutDeviceGroup;
                }
                catch (Exception ex)
                {
                    // Errors here are reported and loading continues, so settings may still be
                    // null below; the null-conditional checks allow for that.
                    this.RequestErrorParce(ex);
                }

                // InvokeAsync<Task> returns an operation wrapping the lambda's Task. The first
                // await gets that Task and the second waits for the lambda to finish, so Finish
                // runs only after the door lists are built. ContextIdle lets pending UI work run
                // first.
                await await Application.Current.Dispatcher.InvokeAsync<Task>(async () =>
                {
                    ObservableCollection<BaseHardwareClass> controllers = await _OperatorCommandHelper.Load_Controllers(allowedHardwareTypes, treeForm, treeForm, new List<BaseHardwareClass>());
                    ObservableCollection<BaseHardwareClass> doors = await _OperatorCommandHelper.Load_Doors(allowedHardwareTypes, treeForm, treeForm, new List<BaseHardwareClass>());
                    // Only doors that are BaseHardwareOnControllerClass are kept, because their
                    // labels need ControllerID.
                    var allHardware = doors.OfType<BaseHardwareOnControllerClass>();
                    // The controller is matched on both ID and HardwareType. For example, door
                    // "Main" on controller "C1" becomes "Main / C1" here and "C1 / Main" in
                    // _Site2Door. First throws when no controller matches, and that error reaches
                    // the outer catch.
                    _Door2Site = allHardware.Select(d => new BaseHardwareClass()
                    {
                        ID = d.ID,
                        HardwareType = d.HardwareType,
                        ObjectType = d.ObjectType,
                        Name = $"{d.Name} / {controllers.First(c => c.ID == d.ControllerID && c.HardwareType == d.HardwareType).Name}"
                    })
                                      .ToList();

                    _Site2Door = allHardware.Select(d => new BaseHardwareClass()
                                      {
                                          ID = d.ID,
                                          HardwareType = d.HardwareType,
                                          ObjectType = d.ObjectType,
                                          Name = $"{controllers.First(c => c.ID == d.ControllerID && c.HardwareType == d.HardwareType).Name} / {d.Name}"
                                      })
                                      .ToList();

                    // Both lists get the same source list, but each CollectionViewSource builds
                    // its own view, so sorting and checking stay separate.
                    InDoors.Source = _Door2Site;
                    _SetNameSorter(InDoors);
                    OutDoors.Source = _Door2Site;
                    _SetNameSorter(OutDoors);

                    // Saved device lists are JSON arrays of (ID, ObjectType) pairs, the same shape
                    // InDevices and OutDevices produce.
                    if (!string.IsNullOrEmpty(settings?.InDevices))
                        _CheckItems(InDoorCheckList, JsonConvert.DeserializeObject<List<Tuple<int, GalleLin.Common.ObjectType>>>(settings.InDevices ?? string.Empty));
                    if (!string.IsNullOrEmpty(settings?.OutDevices))
                        _CheckItems(OutDoorCheckList, JsonConvert.DeserializeObject<List<Tuple<int, GalleLin.Common.ObjectType>>>(settings.OutDevices ?? string.Empty));
                }, DispatcherPriority.ContextIdle);

                treeForm.LongTask?.Finish(LongTaskType.LoadItems);
            }
            catch (Exception ex)
            {
                treeForm.LongTask?.Finish(LongTaskType.LoadItems);
                this.RequestErrorParce(ex);
            }
        }

        /// <summary>
        /// Clearing the selection first means a null list, or one with no matches, leaves nothing
        /// checked. Items are reached through ListCollectionView.SourceCollection. A match needs
        /// both ID and ObjectType, so two objects that share ID 7 but differ in type stay distinct.
        /// </summary>
        private void _CheckItems(ListBoxEdit checkListBox, List<Tuple<int, GalleLin.Common.ObjectType>> items)
        {
            checkListBox.SelectedItems.Clear();
            if (items == null)
                return;

            var collection = checkListBox.ItemsSource as ListCollectionView;
            if (collection == null)
                return;

            if (collection.SourceCollection is not IEnumerable<BaseHardwareClass> groups)
                return;

            foreach (var item in groups)
            {
                if (items.Any(i => i.Item1 == item.ID && i.Item2 == item.ObjectType))
                {
                    checkListBox.SelectedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Applies ByNameSorter as the view's CustomSort; a view that is not a ListCollectionView
        /// is left unsorted.
        /// </summary>
        private void _SetNameSorter(CollectionViewSource deviceInGroups)
        {
            var sort = deviceInGroups.View as ListCollectionView;
            if (sort != null)
                sort.CustomSort = new ByNameSorter();
        }

        /// <summary>
        /// Group IDs whose member load has started or finished, shared by both combo boxes and
        /// guarded by a lock.
        /// </summary>
        private HashSet<int> _LoadedGroups = new HashSet<int>();
        private async void _DeviceInOutGroupsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null)
                return;

            ITreeForm? treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null)
                return;

            Group? group = comboBox.SelectedItem as Group;
            if (group == null)
                return;

            bool isLoad = false;
            lock(_LoadedGroups)
            {
                isLoad = _LoadedGroups.Contains(group.ID);
            }
            if (!isLoad)
            {
                // Only a group with null or empty Objects is loaded. A group that already has
                // members is used as it is, without being recorded.
                if (group.Objects == null || group.Objects.Count == 0)
                {
                    lock (_LoadedGroups)
                    {
                        // The ID is recorded before any await, so selecting the same group again
                        // during the load does not start a second fetch.
                        _LoadedGroups.Add(group.ID);
                    }
                    treeForm.LongTask.Start(LongTaskType.LoadItems);
                    if (group.Objects == null)
                        group.Objects = new ObservableCollection<BaseHardwareClass>();
                    var allowedHardwareTypes = _OperatorCommandHelper.GetAllowedHardwareTypes();
                    ObservableCollection<BaseHardwareClass> items = null;
                    Group? loadedGroup = null;
                    try
                    {
                        // Fetches the full door list and the group's detail from the IGroups
                        // service registered in the app's service provider.
                        items = await _OperatorCommandHelper.Load_Doors(allowedHardwareTypes, treeForm, treeForm, new List<BaseHardwareClass>());
                        var groupsClient = (Application.Current as App)?.serviceProvider.GetService<IGroups>();
                        loadedGroup = await groupsClient.Get(group.ID);
                    }
                    catch (Exception ex)
                    {
                        lock (_LoadedGroups)
                        {
                            // Removing the ID on failure lets a later selection of the group retry
                            // the load.
                            _LoadedGroups.Remove(group.ID);
                        }
                        treeForm.LongTask.Finish(LongTaskType.LoadItems);
                        treeForm.ContentHolder.RequestErrorParce(ex);
                        return;
                    }

                    // Each group member is matched to a loaded door by ID and ObjectType, and that
                    // door instance is added to group.Objects. Members with no matching door are
                    // skipped. For example, member (4, door) becomes the door with ID 4 and type
                    // door.
                    foreach (var device in loadedGroup.Objects)
                    {
                        var includeDevice = items.FirstOrDefault(x => x.ID == device.ID && x.ObjectType == device.ObjectType);
                        if (includeDevice != null)
                        {
                            group.Objects.Add(includeDevice);
                            device.Name = includeDevice.NameWithParent;
                        }
                    }
                    treeForm.LongTask.Finish(LongTaskType.LoadItems);
                }
            }

            // The notified names are "InGroupID" and "OutGroupID", not the property names, so
            // listeners must watch those strings. Nothing is raised when the selection is not a
            // Group.
            if (comboBox == _DeviceInGroupsComboBox)
                RaisePropertyChanged("InGroupID");
            else
                RaisePropertyChanged("OutGroupID");
        }

        /// <summary>
        /// Group mode needs no list swap, so it only notifies.
        /// </summary>
        private void _DeviceGroupRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RaisePropertyChanged(nameof(DevicesSource));
        }

        /// <summary>
        /// The list swap is awaited before notifying, so listeners reading DevicesSource see the
        /// matching list. The field is read when the handler runs, so before LoadData builds the
        /// lists it passes an empty one.
        /// </summary>
        private async void _DoorSiteRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            await _LoadDoor2Site(_Door2Site);
            RaisePropertyChanged(nameof(DevicesSource));
        }

        private async void _SiteDoorRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            await _LoadDoor2Site(_Site2Door);
            RaisePropertyChanged(nameof(DevicesSource));
        }

        /// <summary>
        /// Sets both view sources to the given list at ContextIdle priority and re-applies the name
        /// sorter, because a new source gives a new view.
        /// </summary>
        private async Task _LoadDoor2Site(List<BaseHardwareClass> items)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                InDoors.Source = items;
                _SetNameSorter(InDoors);
                OutDoors.Source = items;
                _SetNameSorter(OutDoors);
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// The key passed to LongTask.Start and Finish, so each start of an item load is paired
        /// with a finish.
        /// </summary>
        private enum LongTaskType
        {
            LoadItems
        }
    }
}
