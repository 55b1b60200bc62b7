/*
 * A dialog for picking one device of a chosen floor-map item type so it can be placed on a floor
 * map. The constructor builds the item types the license allows. When the window loads, and when
 * MapItemType changes, LoadDevices fetches devices through the injected helpers, sorts them by
 * name and hides those already on Map or owned by another tenant. A new SelectedDevice refreshes
 * the image choices when its object type differs from the previous one. TreeForm and Map must be
 * set before loading: without TreeForm the Loaded handler loads nothing, and without Map every
 * device is filtered out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Maps;

/// <summary>
/// Interaction logic for FloorMapAddDevice.xaml
/// </summary>
public partial class FloorMapAddDevice : DevExpress.Xpf.Core.ThemedWindow, ILongTask
{
    #region Properties

    /// <summary>
    /// Holds the device picked in DeviceList and starts as null; OnPropertyChanged reacts to new
    /// non-null values by resetting the image list.
    /// </summary>
    public static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register(
        "SelectedDevice",
        typeof(ClientCommon.WebServiceModels.BaseHardwareClass),
        typeof(FloorMapAddDevice),
        new PropertyMetadata(null));

    public ClientCommon.WebServiceModels.BaseHardwareClass SelectedDevice
    {
        get { return (ClientCommon.WebServiceModels.BaseHardwareClass)GetValue(SelectedDeviceProperty); }
        set { SetValue(SelectedDeviceProperty, value); }
    }

    /// <summary>
    /// Defaults to Door. Assigning a value goes through OnPropertyChanged, which reloads the device
    /// list.
    /// </summary>
    public static readonly DependencyProperty MapItemTypeProperty = DependencyProperty.Register(
        "MapItemType",
        typeof(Common.FloorMapItemType),
        typeof(FloorMapAddDevice),
        new PropertyMetadata(Common.FloorMapItemType.Door));

    public Common.FloorMapItemType MapItemType
    {
        get { return (Common.FloorMapItemType)GetValue(MapItemTypeProperty); }
        set { SetValue(MapItemTypeProperty, value); }
    }

    #endregion
    #region ILongTask Members

    public LongTaskHelper LongTask { get; private set; }

    public ITreeForm TreeForm { get; set; }

    #endregion
    #region Objects

    /// <summary>
    /// Wraps whichever list LoadDevices fetched; its view carries the name sort and ObjectFilter.
    /// </summary>
    public CollectionViewSource DeviceListSource { get; private set; }
    public ObservableCollection<UniversalItem<Common.FloorMapItemType>> DeviceTypeList { get; private set; }
    public ClientCommon.WebServiceModels.Maps.FloorMapDetailed Map { get; set; }

    #endregion
    private readonly IOperatorCommandHelper operatorCommandHelper;
    private readonly IAlarmEventDefinitions alarmEventDefinitions;
    private readonly ICctvCameras cctvCameras;
    #region Functions

    public FloorMapAddDevice(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper, IAlarmEventDefinitions alarmEventDefinitions, ICctvCameras cctvCameras)
    {
        this.operatorCommandHelper = operatorCommandHelper;
        this.alarmEventDefinitions = alarmEventDefinitions;
        this.cctvCameras = cctvCameras;
        DeviceTypeList = [];
        // None is always skipped. Floor needs the global Floor hardware type, and CCTV needs the
        // CCTVCameras feature. ParkingReader, AC_Node and DVR are all gated by the single
        // ParkingReader feature. Each entry shows its Description attribute text.
        foreach (Common.FloorMapItemType floorMapItem in Enum.GetValues<Common.FloorMapItemType>())
        {
            if (floorMapItem == Common.FloorMapItemType.None) { continue; }
            if (floorMapItem == Common.FloorMapItemType.Floor && !globalData.License.IsGlobalTypeEnabled(Common.GlobalHardwareType.Floor)) { continue; }
            if (floorMapItem == Common.FloorMapItemType.CCTV && !globalData.License.IsHardwareEnabled(Common.LicenseFeature.CCTVCameras)) { continue; }
            if ((floorMapItem == Common.FloorMapItemType.ParkingReader || floorMapItem == Common.FloorMapItemType.AC_Node || floorMapItem == Common.FloorMapItemType.DVR) && !globalData.License.IsHardwareEnabled(Common.LicenseFeature.ParkingReader)) { continue; }
            DeviceTypeList.Add(new UniversalItem<Common.FloorMapItemType>(floorMapItem, Common.AttributeHelper.GetDescriptionAttribute(floorMapItem)));
        }
        DeviceListSource = new CollectionViewSource();
        LongTask = new LongTaskHelper();
        // The collections are created before the markup is loaded, so its bindings find them
        // already set.
        InitializeComponent();
    }

    private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        // A missing TreeForm only skips this initial load; a later MapItemType change still calls
        // LoadDevices.
        if (TreeForm == null) { return; }
        await LoadDevices();
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        // Pushes the list's SelectedValue into its bound source now; if that update fails
        // validation, the window stays open.
        var be = DeviceList.GetBindingExpression(Selector.SelectedValueProperty);
        be.UpdateSource();
        if (be.HasError) { return; }
        // DialogResult may only be set on a window shown with ShowDialog, so it is set only when
        // the thread is modal; otherwise the window just closes.
        if (System.Windows.Interop.ComponentDispatcher.IsThreadModal) { DialogResult = true; }
        this.Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private async System.Threading.Tasks.Task LoadDevices()
    {
        // An empty list handed to the three operator-command loaders; the alarm and camera calls
        // do not receive it.
        List<ClientCommon.WebServiceModels.BaseHardwareClass> devices = [];
        switch (MapItemType)
        {
            case Common.FloorMapItemType.Door:
                DeviceListSource.Source = await operatorCommandHelper.Load_Doors(operatorCommandHelper.GetAllowedHardwareTypes(), TreeForm, this, devices);
                break;
            case Common.FloorMapItemType.Input:
                DeviceListSource.Source = await alarmEventDefinitions.GetAlarms(this.Owner, this);
                break;
            case Common.FloorMapItemType.AC:
                DeviceListSource.Source = await operatorCommandHelper.Load_Controllers(operatorCommandHelper.GetAllowedHardwareTypes(), TreeForm, this, devices);
                break;
            case Common.FloorMapItemType.CCTV:
                DeviceListSource.Source = await cctvCameras.GetList(this.Owner, this);
                break;
            case Common.FloorMapItemType.Floor:
                DeviceListSource.Source = await operatorCommandHelper.Load_Floors(operatorCommandHelper.GetAllowedHardwareTypes(), TreeForm, this, devices);
                break;
            // Item types without a case here, such as ParkingReader, AC_Node and DVR, get an empty
            // list.
            default:
                DeviceListSource.Source = new List<ClientCommon.WebServiceModels.BaseHardwareClass>();
                break;
        }

        // The cast relies on WPF creating a ListCollectionView for list sources. Sort and filter
        // are set again on every reload because each reload replaces the source.
        ListCollectionView view = (ListCollectionView)DeviceListSource.View;
        view.SortDescriptions.Clear();
        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        view.Filter = ObjectFilter;

        // After sorting and filtering, the first visible item becomes the default choice, i.e. the
        // alphabetically first device not yet on the map.
        if (DeviceList.Items.Count > 0)
        {
            SelectedDevice = (ClientCommon.WebServiceModels.BaseHardwareClass)DeviceList.Items[0];
        }
    }

    /// <summary>
    /// For example, a door with ID 5 is hidden when Map already has an item with ObjectID 5 and the
    /// same ObjectType. A device with TenantID 0 shows on any map, while a device with TenantID 3
    /// shows only on a map whose TenantID is 3.
    /// </summary>
    public bool ObjectFilter(object Item)
    {
        ClientCommon.WebServiceModels.BaseHardwareClass device = Item as ClientCommon.WebServiceModels.BaseHardwareClass;
        if (device is null || Map is null) { return false; }
        bool item_not_added_to_map = !Map.Items.Any(x => x.ObjectID == device.ID && x.ObjectType == device.ObjectType);
        bool tenant_filter = Map.TenantID == device.TenantID || device.TenantID == 0;

        return item_not_added_to_map && tenant_filter;
    }

    protected override async void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.Property == MapItemTypeProperty)
        {
            if (e.NewValue != e.OldValue)
            {
                // Reloading also reselects the first matching device, which can change
                // SelectedDevice and with it the image list.
                await LoadDevices();
            }
        }
        else if (e.Property == SelectedDeviceProperty)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                // set default image
                if(e.OldValue == null || ((ClientCommon.WebServiceModels.BaseHardwareClass)e.NewValue).ObjectType != ((ClientCommon.WebServiceModels.BaseHardwareClass)e.OldValue).ObjectType)
                {
                    // Images are reset only on a change of object type, so switching between two
                    // devices of the same type keeps the current image choice.
                    var selectedDeviceObjectType = ((ClientCommon.WebServiceModels.BaseHardwareClass)e.NewValue).ObjectType;
                    ImageSourceControl.SetImagesList(selectedDeviceObjectType, MapItemType);
                }
            }
        }
    }

    #endregion
}
