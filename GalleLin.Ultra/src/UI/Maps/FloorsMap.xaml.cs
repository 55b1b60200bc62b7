/*
 * Shows one floor map as an editable canvas: a floor plan picture with an icon for each placed
 * device, input, output, camera, panel, area, zone or floor item, which the user can select, drag,
 * give custom images, delete, add or send commands to. When the DataContext switches to another
 * FloorMap node, the detailed record is fetched from the floor map service, the plan and item
 * pictures are downloaded, and one Image per item is built on ImageHolder with its own context
 * menu. A 20‑second System.Timers.Timer then polls item statuses and redraws only the icons whose
 * state changed. Edits are written into DetailedValue and flagged on the FloorMapTree node through
 * HasChanges, while Cancel rebuilds everything from the server. Loads are chained through
 * LoadDetaledTask, and the ControlUnloaded flag stops late async work from restarting polling or
 * filling an unloaded control.
 */
namespace GalleLin.Ultra.UI.Maps
{
    using DevExpress.Xpf.Core;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using GalleLin.ClientCommon;
    using GalleLin.ClientCommon.WebServiceModels;
    using GalleLin.ClientCommon.WebServiceModels.Maps;
    using GalleLin.Common;
    using GalleLin.Ultra.Extentions;
    using GalleLin.Ultra.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.Common;
    using GalleLin.Ultra.Interfaces.ServerClient.Maps;
    using GalleLin.Ultra.Models;
    using ContentExtention = GalleLin.Ultra.Extentions.ContentExtention;

    public partial class FloorsMap : UserControl, IValidateForm, IUIType, ICancelForm
    {
        /// <summary>
        /// The most recent detailed load; each new load first awaits it until complete, so two
        /// LoadDetaledValue runs never overlap and fight over the canvas. It starts completed so
        /// the first wait returns at once.
        /// </summary>
        private Task LoadDetaledTask = Task.CompletedTask;

        // Work aroud for unsafe unloaded event - toggel flag to say unloaded
        private bool ControlUnloaded;

        /// <summary>
        /// Supplies the license features read by TenantVisibility and the operator rights checked
        /// in the constructor.
        /// </summary>
        private readonly GlobalData globalData;
        private readonly IFloorMaps floorMaps;
        private readonly IOperatorCommands operatorCommands;
        private readonly IFileUploader fileUploader;
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// The hosting tree form, found on Loaded; it stays null until then, so every use goes
        /// through ?. or follows a Loaded call, and LongTask progress and error reporting are
        /// skipped while it is absent.
        /// </summary>
        private ITreeForm? treeForm;
        /// <summary>
        /// The tree node currently bound as DataContext; its ID picks what to load, and HasChanges,
        /// Name, Description and TenantID are written back to it as the map is edited.
        /// </summary>
        private FloorMap FloorMapTree;

        /// <summary>
        /// Set on a left press over an item and cleared on release; Image_MouseMove drags only
        /// while this is true and the item is selected.
        /// </summary>
        private bool IsMouseLeftButtonPressed;
        /// <summary>
        /// Offset of the grab point inside the pressed image, with the 4‑pixel selection shift
        /// added, subtracted from the mouse position while dragging so the icon does not jump under
        /// the cursor.
        /// </summary>
        private Point startDrag;
        /// <summary>
        /// Created lazily by EnableTimer and disposed on Unloaded; null means no polling has been
        /// set up.
        /// </summary>
        private System.Timers.Timer? stateTimer;

        /// <summary>
        /// Decided once in the constructor; when false, AddToCanvas builds context menus without
        /// operator command entries.
        /// </summary>
        private bool SendCommandAllowed;

        public UIInterface UIType => UIInterface.FloorsMap;

        /// <summary>
        /// Backing store for DetailedValue, so XAML can bind the editor fields to the loaded floor
        /// map record.
        /// </summary>
        public static readonly DependencyProperty DetailedValueProperty = DependencyProperty.Register("DetailedValue", typeof(FloorMapDetailed), typeof(FloorsMap), new PropertyMetadata(null));

        /// <summary>
        /// Keys passed to the tree form's LongTask Start and Finish, one per kind of long-running
        /// call made here.
        /// </summary>
        private enum LongTaskType
        {
            LoadFloormapDetailed,
            SendCommand,
            RefreshStatus,
        }

        /// <summary>
        /// Created empty in the constructor; nothing in this class assigns it a Source.
        /// </summary>
        public CollectionViewSource TenantListSource { get; private set; }

        /// <summary>
        /// Wraps DetailedValue.Items for the side list and is re-sorted by FullName ascending each
        /// time a map is loaded or cancelled.
        /// </summary>
        public CollectionViewSource DevicesListSource { get; private set; }

        /// <summary>
        /// Operator commands offered in each item's context menu, filtered by ObjectType;
        /// AddToCanvas dereferences it whenever SendCommandAllowed is true, so it must be set
        /// before items are built.
        /// </summary>
        public ObservableCollection<OperatorCommand>? CommandSource { get; set; }

        public FloorMapDetailed? DetailedValue
        {
            get => GetValue(DetailedValueProperty) as FloorMapDetailed;
            set => SetValue(DetailedValueProperty, value);
        }

        /// <summary>
        /// Hides the tenant controls unless the license has the Tenant optional feature present and
        /// enabled; a license with no features at all gives Collapsed.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (!this.globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant))
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Backing store for the item picked either on the canvas or in the device list;
        /// SelectFloorItem reads it to decide which icon to highlight.
        /// </summary>
        public static readonly DependencyProperty SelectedFloorItemProperty = DependencyProperty.Register("SelectedFloorItem", typeof(FloorMapItem), typeof(FloorsMap), new PropertyMetadata(null));
        public FloorMapItem? SelectedFloorItem { get => GetValue(SelectedFloorItemProperty) as FloorMapItem; set => SetValue(SelectedFloorItemProperty, value); }

        /// <summary>
        /// Receives its services through construction, builds the two empty view sources before
        /// InitializeComponent so bindings in the markup find them, and works out whether command
        /// menu entries are permitted.
        /// </summary>
        public FloorsMap(GlobalData globalData, IFloorMaps floorMaps, IOperatorCommands operatorCommands, IFileUploader fileUploader, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            this.floorMaps = floorMaps;
            this.operatorCommands = operatorCommands;
            this.fileUploader = fileUploader;
            this.serviceProvider = serviceProvider;

            // FloorMapTree is declared non-nullable but has no value until a FloorMap arrives as
            // DataContext; the null-forgiving assignment only satisfies the compiler.
            this.FloorMapTree = null!;

            this.TenantListSource = new CollectionViewSource();
            this.DevicesListSource = new CollectionViewSource();

            InitializeComponent();

            // Commands are allowed unless the EventMonitor page right is exactly Denied: missing
            // rights, a missing EventMonitor entry or any other right value all leave the
            // null-conditional chain unequal to Denied, so SendCommandAllowed becomes true.
            if (globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.EventMonitor)?.Right != Rights.Denied)
            {
                SendCommandAllowed = true;
            }
        }


        #region StateTimer
        /// <summary>
        /// Pauses polling without disposing the timer, so EnableTimer can resume it with the same
        /// handler attached.
        /// </summary>
        private void DisableTimer()
        {
            if (stateTimer is not null)
            {
                stateTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Creates the 20‑second timer on first use with its Elapsed handler attached once, then
        /// (re)enables it; calling it repeatedly never adds a second handler.
        /// </summary>
        public void EnableTimer()
        {
            if (stateTimer is null)
            {
                // 20 seconds converts to 20000 milliseconds, the interval System.Timers.Timer
                // expects.
                stateTimer = new System.Timers.Timer(TimeSpan.FromSeconds(20).TotalMilliseconds);
                stateTimer.Elapsed += StateTimer_Elapsed;
            }

            stateTimer.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, but RefreshStatuses walks
        /// ImageHolder.Children and changes Image sources, so the work is marshalled onto the
        /// application dispatcher.
        /// </summary>
        private async void StateTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // Dispatcher.Invoke with an async lambda returns the lambda's Task, and awaiting it
            // keeps any exception from RefreshStatuses inside this handler rather than losing it.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshStatuses();
            });
        }

        /// <summary>
        /// Asks the service for the live state of every item currently drawn and redraws the icons
        /// whose state differs. Polling is switched off on entry and back on at the end, so the
        /// next tick comes 20 seconds after this refresh finishes and refreshes never stack up even
        /// when the call is slow.
        /// </summary>
        private async Task RefreshStatuses()
        {
            DisableTimer();

            // With no record or no items the method returns here before reaching EnableTimer, so
            // polling stays paused until something such as Loaded or a later refresh enables it
            // again.
            if (this.DetailedValue is null || this.DetailedValue.Items.Count == 0)
            {
                return;
            }

            var request = new List<FloorMapItemStatusRequest>();
            // The request is built from the Images on the canvas rather than from
            // DetailedValue.Items, so only items that were actually drawn are asked about; other
            // canvas children such as non-item images are skipped by the DataContext test.
            foreach (var image in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem))
            {
                var floorMapItem = (FloorMapItem)image.DataContext;
                request.Add(new FloorMapItemStatusRequest { ObjectID = floorMapItem.ObjectID, ObjectType = floorMapItem.ObjectType });
            }


            // Stays null when the call throws, which skips the update loop below while still
            // letting polling resume.
            IEnumerable<FloorMapItemStatus>? response = null;
            try
            {
                // A failure is reported through the tree form's content holder and the method
                // carries on, so one failed poll does not stop later polls.
                response = await floorMaps.GetDevicesStatuses(request);
            }
            catch (Exception ex)
            {
                treeForm?.LongTask.Finish(LongTaskType.RefreshStatus);
                treeForm?.ContentHolder.RequestErrorParce(ex);
            }
            treeForm?.LongTask.Finish(LongTaskType.RefreshStatus);
            // Each returned status is matched to its icon by the pair ObjectID and ObjectType; the
            // ID alone is not unique because different kinds of objects can share it.
            if (response is not null)
            {
                foreach (var item in response)
                {
                    // Statuses for objects no longer on the canvas find no match and are ignored.
                    var matchedItem = this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).FirstOrDefault(x => ((FloorMapItem)x.DataContext).ObjectID == item.ObjectID && ((FloorMapItem)x.DataContext).ObjectType == item.ObjectType);
                    if (matchedItem is not null)
                    {
                        var mapItem = (FloorMapItem)matchedItem.DataContext;
                        // Only a real change triggers SetImageSource, so unchanged icons are not
                        // rebuilt every 20 seconds.
                        if (mapItem.ItemState != item.Status)
                        {
                            mapItem.ItemState = item.Status;
                            SetImageSource(matchedItem);
                        }
                    }
                }
            }

            // After the await the control may already have been unloaded; restarting the timer
            // then would keep polling a control that is gone.
            if (!this.ControlUnloaded)
            {
                EnableTimer();
            }
        }

        /// <summary>
        /// Chooses the icon picture from the item's ItemState and IsSelected: a custom image of the
        /// matching FloorMapImageType stored on the item wins, otherwise the bundled picture for
        /// that state is loaded by relative URI. The size is then set to 24×24 unselected or 32×32
        /// selected, which the 4‑pixel shifts in SelectFloorItem and UnselectAll rely on.
        /// </summary>
        private void SetImageSource(Image image)
        {
            // Non-item images on the canvas are left unchanged.
            if (image.DataContext is not FloorMapItem floorMapItem)
            {
                return;
            }
            // Each case follows the same shape: unselected versus selected, then a custom picture
            // if the item has one of that exact type, else the built-in file. For example, a
            // DoorOpened item that is selected and has no DoorOpenedSelectedImageSource entry
            // shows DoorOpenedSelected.png.
            switch (floorMapItem.ItemState)
            {
                case FloorMapItemState.DoorUndefined:
                    if (floorMapItem.IsSelected == false)
                    {
                        // Any is checked before First so that First never throws on an item with
                        // no custom image of this type.
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorUndefinedImageSource))
                        {
                            // A custom entry whose ImageSource is not a BitmapImage makes the
                            // as-cast yield null, leaving the icon blank rather than falling back.
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorUndefinedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            // Relative URIs resolve against the application's resources, so these
                            // bundled pictures need no download.
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorUndefined.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorUndefinedSelectedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorUndefinedSelectedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorUndefinedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.DoorOpened:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOpenedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOpenedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOpened.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOpenedSelectedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOpenedSelectedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOpenedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.DoorClosed:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorClosedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorClosedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorClosed.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorClosedSelectedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorClosedSelectedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorClosedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.DoorOpenedAndLocked:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOpenedAndLockedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOpenedAndLockedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOpenedAndLocked.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        // The selected variants for this and some later states use type names
                        // without the ImageSource suffix; the lookup uses whichever value is
                        // written here, so a custom image must be saved under exactly that type to
                        // be picked up.
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOpenedAndLockedSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOpenedAndLockedSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOpenedAndLockedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.DoorClosedAndLocked:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorClosedAndLocked))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorClosedAndLocked).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorClosedAndLocked.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorClosedAndLockedSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorClosedAndLockedSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorClosedAndLockedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.DoorOffline:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOffline))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOffline).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOffline.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DoorOfflineSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DoorOfflineSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DoorOfflineSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.AlarmInactive:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AlarmInactive))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AlarmInactive).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AlarmInactive.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AlarmInactiveSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AlarmInactiveSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AlarmInactiveSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.AlarmActive:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AlarmActive))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AlarmActive).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AlarmActive.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AlarmActiveSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AlarmActiveSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AlarmActiveSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.ControllerUndefined:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerUndefinedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerUndefinedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerUndefined.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerUndefinedSelectedImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerUndefinedSelectedImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerUndefinedSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.ControllerOnline:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerOnlineImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerOnlineImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerOnline.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerOnlineSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerOnlineSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerOnlineSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                case FloorMapItemState.ControllerOffline:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerOfflineImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerOfflineImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerOffline.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.ControllerOfflineSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.ControllerOfflineSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/ControllerOfflineSelected.png", UriKind.Relative));
                        }
                    }
                    break;
                // Camera, panel, area, zone and floor items get a fixed state from AddToCanvas
                // rather than from a status poll, yet they still choose between selected and
                // unselected pictures here.
                case FloorMapItemState.CctvCamera:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.CctvCameraImageSource))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.CctvCameraImageSource).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/CctvCamera.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.CctvCameraSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.CctvCameraSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/CctvCameraSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                case FloorMapItemState.DmpPanel:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DmpPanel))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DmpPanel).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DMPPanel.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DmpPanelSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DmpPanelSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DMPPanelSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                case FloorMapItemState.DmpArea:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.Area))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.Area).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/Area.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AreaSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AreaSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AreaSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                case FloorMapItemState.DmpAreaArmed:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AreaArmed))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AreaArmed).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AreaArmed.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.AreaArmedSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.AreaArmedSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/AreaArmedSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                case FloorMapItemState.DmpZone:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DmpZone))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DmpZone).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DMPZone.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.DmpZoneSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.DmpZoneSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/DMPZoneSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                case FloorMapItemState.Floor:
                    if (floorMapItem.IsSelected == false)
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.Floor))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.Floor).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/Floor.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        if (floorMapItem.Images.Any(x => x.ImageType == FloorMapImageType.FloorSelected))
                        {
                            image.Source = floorMapItem.Images.First(x => x.ImageType == FloorMapImageType.FloorSelected).ImageSource as BitmapImage;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("/Images/FloorMap/FloorSelected.png", UriKind.Relative));
                        }
                    }

                    break;
                // A state with no case keeps whatever Source the image already had; only the size
                // below still changes.
                default:
                    break;
            }

            // Selected icons are 8 pixels wider and taller; the callers move a selected icon 4
            // pixels up and left so its centre stays put. Example: an item at X=100 spans 100–124
            // unselected (centre 112) and 96–128 selected (centre 112).
            if (floorMapItem.IsSelected == false)
            {
                image.Width = 24;
                image.Height = 24;
            }
            else
            {
                image.Width = 32;
                image.Height = 32;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the control for whichever FloorMap became the DataContext. The old map's list
        /// binding, PropertyChanged subscription, canvas icons and plan picture are torn down
        /// first; then the new map is either created empty or loaded from the server, the list is
        /// bound and sorted, and the change subscription is reattached. Any other new DataContext
        /// clears the record.
        /// </summary>
        private async void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Teardown must happen while DetailedValue still refers to the old record, otherwise
            // RemoveEventHandler would unsubscribe from the wrong object.
            if (e.OldValue is FloorMap)
            {
                this.DevicesListSource.Source = null;
                RemoveEventHandler();

                // ToArray copies the matches first because Children is modified inside the loop.
                foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).ToArray())
                {
                    ContentMenuRemoveHandlers(imageHolder.ContextMenu);
                    this.ImageHolder.Children.Remove(imageHolder);
                }

                this.FloorImageControl.Source = null;
            }

            // A FloorMap node with ID int.MaxValue gets an empty in-memory record instead of a
            // server fetch.
            if (e.NewValue is FloorMap newMap)
            {
                this.FloorMapTree = null!;
                this.FloorMapTree = newMap;

                if (this.FloorMapTree.ID == int.MaxValue)
                {
                    await CreateDetaledValue();
                }
                else
                {
                    // Waits out any earlier load (including one started by Cancel) before starting
                    // this one, so two loads never rebuild the canvas at the same time.
                    while (!this.LoadDetaledTask.IsCompleted)
                    {
                        await this.LoadDetaledTask;
                    }
                    LoadDetaledTask = LoadDetaledValue(this.FloorMapTree.ID);
                    await LoadDetaledTask;

                    // DetailedValue is left null when the fetch failed or when the user moved to
                    // another map while it ran; in both cases nothing is bound and the
                    // subscription is not added.
                    if (DetailedValue is null)
                    {
                        return;
                    }

                    // If the control was unloaded during the load, binding and subscribing would
                    // only leave a handler on a record nothing shows.
                    if (this.ControlUnloaded)
                    {
                        return;
                    }
                }

                // Binding the view source replaces its View, so the sort must be cleared and added
                // again each time; otherwise the list would keep the server order.
                this.DevicesListSource.Source = this.DetailedValue?.Items;
                this.DevicesListSource.View.SortDescriptions.Clear();
                this.DevicesListSource.View.SortDescriptions.Add(new System.ComponentModel.SortDescription("FullName", System.ComponentModel.ListSortDirection.Ascending));

                // The subscription is attached on every path that reaches here, and the teardown
                // at the top removes it, so each record has one handler at a time.
                this.DetailedValue!.PropertyChanged += DetailedValue_PropertyChanged;
            }
            else
            {
                // A DataContext that is not a FloorMap (for example null) waits for any load in
                // progress before clearing the record, so that load cannot refill DetailedValue
                // afterwards.
                RemoveEventHandler();
                this.FloorMapTree = null!;
                await this.LoadDetaledTask;
                this.DetailedValue = null;
            }

            // Runs after every kind of switch so no selection or mouse capture carries over to
            // another map.
            UnselectAll();
        }


        /// <summary>
        /// Undoes selection on every canvas icon: clears IsSelected, redraws at 24×24, shifts the
        /// icon 4 pixels back down and right, and stops listening to its MouseMove. clearProperty
        /// false keeps SelectedFloorItem so SelectFloorItem can reapply it right after.
        /// </summary>
        private void UnselectAll(bool clearProperty = true)
        {
            // Find any items selected? Unselect and reverse what we did on select action
            foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem))
            {
                var mapItem = imageHolder.DataContext as FloorMapItem;

                // Only icons that were selected get the +4 shift, matching the -4 applied in
                // SelectFloorItem; shifting an unselected icon would walk it across the canvas.
                if (mapItem?.IsSelected == true)
                {
                    mapItem.IsSelected = false;

                    SetImageSource(imageHolder);
                    Canvas.SetLeft(imageHolder, Canvas.GetLeft(imageHolder) + 4);
                    Canvas.SetTop(imageHolder, Canvas.GetTop(imageHolder) + 4);
                    // Image_MouseMove is attached on each press; detaching here stops a deselected
                    // icon from being dragged.
                    imageHolder.MouseMove -= Image_MouseMove;
                }

                // An icon still holding mouse capture is released through the button-up handler;
                // passing null for the event args is allowed because that handler never reads
                // them.
                if (imageHolder?.IsMouseCaptured == true)
                {
                    this.Image_MouseLeftButtonUp(imageHolder, null);
                }
            }

            if (clearProperty)
            {
                this.SelectedFloorItem = null;
            }
        }
        /// <summary>
        /// Drags the selected icon while the left button is held. The new top-left is mouse
        /// position minus the grab offset, clamped to ImageHolder's Width and Height, and the
        /// item's stored X and Y are that position plus 4 so they record the unselected top-left.
        /// Example: canvas 800 wide, selected icon 32 wide, grab offset 20, mouse at X=810 gives
        /// 790, which is above 768, so left becomes 768 and X becomes 772.
        /// </summary>
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            Image? image = (Image)sender;
            FloorMapItem floorMapItem = (FloorMapItem)image.DataContext;

            // Unselected icons and hover moves without a press are ignored even though the handler
            // may still be attached.
            if (floorMapItem.IsSelected && IsMouseLeftButtonPressed)
            {
                // Capturing the mouse keeps move events coming to this icon when the cursor
                // outruns it; IsMouseCaptured on the item tells Image_MouseLeftButtonUp to release
                // it.
                image.CaptureMouse();
                floorMapItem.IsMouseCaptured = true;

                // Measured against ImageHolder, the same coordinate space as Canvas.Left and
                // Canvas.Top.
                Point mousePos = e.GetPosition(ImageHolder);

                double prevX = Canvas.GetLeft(image);
                double prevY = Canvas.GetTop(image);

                try
                {
                    double left;
                    if ((mousePos.X - startDrag.X) < 0)
                    {
                        // Left border
                        left = 0;
                    }
                    // if left item travels out of the right canvas border
                    else if ((mousePos.X - startDrag.X) > ImageHolder.Width - image.Width)
                    {
                        // Right border
                        left = ImageHolder.Width - image.Width;
                    }
                    else
                    {
                        left = mousePos.X - startDrag.X;
                    }
                    Canvas.SetLeft(image, left);
                    // Adding 4 undoes the selection shift so X matches the position the icon has
                    // when unselected and after the map is reloaded.
                    floorMapItem.X = (int)left + 4;

                    double top;
                    if ((mousePos.Y - startDrag.Y) < 0)
                    {
                        top = 0;
                    }
                    else if ((mousePos.Y - startDrag.Y) > (ImageHolder.Height - image.Height))
                    {
                        top = (ImageHolder.Height - image.Height);
                    }
                    else
                    {
                        top = mousePos.Y - startDrag.Y;
                    }
                    Canvas.SetTop(image, top);
                    // Same clamping and +4 correction as for X, applied to the vertical axis
                    // against ImageHolder.Height.
                    floorMapItem.Y = (int)top + 4;

                    // Set haschanges
                    if (Math.Abs(left - prevX) > 0 || Math.Abs(top - prevY) > 0)
                    {
                        // Only real movement marks the tree node as changed; a press and release
                        // without motion leaves HasChanges alone.
                        this.FloorMapTree.HasChanges = true;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Ends a drag: the press flag is cleared for any sender, and mouse capture is released
        /// only if the item recorded that it took it.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsMouseLeftButtonPressed = false;
            // UnselectAll and treeForm_Deactivated call this with an Image and null args, so only
            // the sender is used.
            if (sender is not Image image)
            {
                return;
            }

            FloorMapItem floorMapItem = (FloorMapItem)image.DataContext;

            if (floorMapItem.IsMouseCaptured)
            {
                floorMapItem.IsMouseCaptured = false;
                image.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Starts a possible drag on an icon: makes its item the selected one, records the grab
        /// offset and begins listening to MouseMove. No movement happens until Image_MouseMove sees
        /// both the press flag and IsSelected.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Image image)
            {
                return;
            }

            this.SelectedFloorItem = (FloorMapItem)image.DataContext;
            // Position inside the image; the 4 added below is the same amount as the selection
            // shift and X/Y correction used elsewhere.
            startDrag = e.GetPosition(image);
            startDrag.X += 4;
            startDrag.Y += 4;

            // Marking the press handled keeps it from bubbling on to handlers of the canvas that
            // holds the image.
            e.Handled = true;
            IsMouseLeftButtonPressed = true;
            // A handler is added on each press; UnselectAll removes one when the icon is
            // deselected.
            image.MouseMove += Image_MouseMove;
        }
        #region AddControlsToCanvas & ContectMenu Events
        /// <summary>
        /// Fetches the detailed record for ID, downloads the plan picture and every item's custom
        /// pictures, then rebuilds the canvas and polls statuses once. The record is kept only if
        /// its ID still matches the current tree node, and the plan is shown only if the
        /// DataContext is still that map, since the user may switch maps during the awaits. Any
        /// failure is reported and ends with a Finish call on the LoadFloormapDetailed key.
        /// </summary>
        private async Task LoadDetaledValue(int ID)
        {
            treeForm?.LongTask?.Start(LongTaskType.LoadFloormapDetailed);
            // Try download json

            try
            {
                // Clearing first means a failed or stale fetch leaves DetailedValue null, which
                // callers test for.
                this.DetailedValue = null!;
                var tempDetailed = await floorMaps.Get(ID);
                // Guards against a response arriving after the user selected a different map; the
                // stale record is thrown away.
                if (tempDetailed.ID == this.FloorMapTree?.ID)
                {
                    DetailedValue = tempDetailed;
                }
                else
                {
                    DetailedValue = null!;
                }
            }
            catch (Exception ex)
            {
                DetailedValue = null!;
                treeForm?.LongTask?.Finish(LongTaskType.LoadFloormapDetailed);
                this.RequestErrorParce(ex);
                return;
            }

            // Picture failures are caught separately so a missing or broken plan or item picture
            // still lets the canvas be built from the record.
            if (DetailedValue is not null)
            {
                // Try download Floor image
                try
                {
                    // The plan picture is named after the map ID, so map 7 is requested as 7.jpg.
                    var stream = await fileUploader.DownloadFileAsStream(ID + ".jpg", DownloadFileType.FloorMap);

                    BitmapImage tempImage = new BitmapImage();
                    tempImage.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the picture stays valid
                    // after the stream is gone.
                    tempImage.CacheOption = BitmapCacheOption.OnLoad;
                    tempImage.StreamSource = stream;
                    tempImage.EndInit();

                    // Check this is still the correct map to show
                    if ((this.DataContext as FloorMap)?.ID == ID)
                    {
                        // Item pictures are only downloaded when the map is still current, so a
                        // stale load does not fetch them.
                        this.FloorImageControl.Source = tempImage;

                        // Download map item images
                        foreach (var item in this.DetailedValue.Items)
                        {
                            foreach (var imageItem in item.Images)
                            {
                                // Each custom picture is requested by its image ID; pictures are
                                // fetched one at a time in item order.
                                var itemImageStream = await fileUploader.DownloadFileAsStream(imageItem.ID.ToString(), DownloadFileType.FloorMapItemImage);
                                // Stream.Null is how an absent picture is recognised here; the
                                // entry keeps whatever ImageSource it had, which is null for a
                                // fresh record, and SetImageSource then has nothing to show for
                                // that custom type.
                                if (itemImageStream != Stream.Null)
                                {
                                    BitmapImage itemTempImage = new BitmapImage();
                                    itemTempImage.BeginInit();
                                    itemTempImage.CacheOption = BitmapCacheOption.OnLoad;
                                    itemTempImage.StreamSource = itemImageStream;
                                    itemTempImage.EndInit();

                                    // Stored on the record's image entry so SetImageSource can
                                    // find it by ImageType.
                                    imageItem.ImageSource = itemTempImage;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is reported but the method goes on to rebuild the canvas below.
                    treeForm?.LongTask?.Finish(LongTaskType.LoadFloormapDetailed);
                    this.RequestErrorParce(ex);
                }


                // Remove any old objects on canvas
                foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).ToArray())
                {
                    // Menu click handlers are detached before an icon is removed, using the same
                    // teardown as every other removal path.
                    ContentMenuRemoveHandlers(imageHolder.ContextMenu);
                    this.ImageHolder.Children.Remove(imageHolder);
                }

                // Icons are added one by one; no status poll happens per item here because a
                // single RefreshStatuses follows.
                foreach (var item in DetailedValue.Items)
                {
                    await AddToCanvas(item);
                }

                // Also re-enables the 20‑second timer when it finishes, unless the control has
                // been unloaded.
                await RefreshStatuses();
            }

            // Reached on both success and after a picture failure, so those paths end with a
            // Finish call too.
            treeForm?.LongTask?.Finish(LongTaskType.LoadFloormapDetailed);
        }

        /// <summary>
        /// Creates the icon for one item with its tooltip, context menu, starting state, position
        /// and mouse handlers. startLoadState asks for an immediate status poll, used when a single
        /// item is added by the user.
        /// </summary>
        private async Task AddToCanvas(FloorMapItem item, bool startLoadState = false)
        {
            Image newImage = new Image();

            // Each item type sets a default ItemState and then jumps to the shared Reader branch
            // that builds the icon; a Reader keeps whatever ItemState it already had. Any other
            // item type falls to default and draws nothing.
            switch (item.ItemType)
            {
                case FloorMapItemType.Device:
                    item.ItemState = FloorMapItemState.DoorUndefined;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Input:
                    item.ItemState = FloorMapItemState.AlarmInactive;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Output:
                    item.ItemState = FloorMapItemState.ControllerUndefined;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Camera:
                    item.ItemState = FloorMapItemState.CctvCamera;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Panel:
                    item.ItemState = FloorMapItemState.DmpPanel;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Area:
                    item.ItemState = FloorMapItemState.DmpArea;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Zone:
                    item.ItemState = FloorMapItemState.DmpZone;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Anunciator:
                    item.ItemState = FloorMapItemState.Floor;
                    goto case FloorMapItemType.Reader;
                case FloorMapItemType.Reader:
                    newImage.DataContext = item;
                    ToolTip tooltip = new ToolTip();
                    // The tooltip binds to its own DataContext.FullName, which WPF inherits from
                    // the Image it is attached to, so it shows the item's full name.
                    tooltip.SetBinding(ContentControl.ContentProperty, new Binding("DataContext.FullName") { RelativeSource = RelativeSource.Self });
                    newImage.ToolTip = tooltip;

                    ContextMenu contextMenu = new ContextMenu();
                    contextMenu.DataContext = item;

                    MenuItem? menuItem;

                    // Add normal commands for this device
                    if (this.SendCommandAllowed)
                    {
                        // Only commands defined for this item's ObjectType appear; an object type
                        // with no commands gets no command entries.
                        foreach (var command in CommandSource!.Where(x => x.ObjectType == item.ObjectType))
                        {
                            menuItem = new MenuItem();
                            menuItem.Header = command.CommandName;
                            menuItem.DataContext = command;
                            menuItem.Click += CommandButton_Click;
                            contextMenu.Items.Add(menuItem);
                        }
                    }

                    // Camera items get an extra entry; its Tag marks it so
                    // ContentMenuRemoveHandlers can recognise it at teardown.
                    if (item.ObjectType == ObjectType.Camera)
                    {
                        // Add live video open command
                        menuItem = new MenuItem();
                        menuItem.Header = "Live video";
                        menuItem.Tag = 15;
                        menuItem.Click += LiveVideo_Click;
                        contextMenu.Items.Add(menuItem);
                    }

                    // The separator only appears when some entry sits above it, so an item without
                    // commands or camera entry starts directly with Custom Images.
                    if (contextMenu.Items.Count > 0)
                    {
                        contextMenu.Items.Add(new Separator());
                    }

                    // Add Custom Image event
                    menuItem = new MenuItem();
                    menuItem.Header = "Custom Images";
                    // This Tag is the second marker value read back by ContentMenuRemoveHandlers.
                    menuItem.Tag = 10;
                    menuItem.Click += CustomImageButton_Click;
                    // The menu item carries the Image itself, which CustomImageButton_Click needs
                    // in order to redraw the icon after editing.
                    menuItem.DataContext = newImage;
                    contextMenu.Items.Add(menuItem);

                    newImage.ContextMenu = contextMenu;

                    // The picture is set before the image joins the canvas so it first appears
                    // with the right state and size.
                    SetImageSource(newImage);
                    this.ImageHolder.Children.Add(newImage);
                    // The stored X and Y become the icon's canvas top-left; a new item added by
                    // the user starts at 0,0.
                    Canvas.SetLeft(newImage, item.X);
                    Canvas.SetTop(newImage, item.Y);

                    newImage.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                    newImage.MouseLeftButtonUp += Image_MouseLeftButtonUp;

                    // Polling here also restarts the timer, which matters when the map had no
                    // items before this one was added.
                    if (startLoadState)
                    {
                        await RefreshStatuses();
                    }
                    return;
                // Item types without a case are never added to the canvas, though they stay in
                // DetailedValue.Items.
                default:
                    return;
            }
        }


        /// <summary>
        /// Sends the chosen operator command for the item whose context menu was clicked. The item
        /// comes from the menu's DataContext and the command from the menu item's; the object type
        /// is converted to a hardware type for the message.
        /// </summary>
        private async void CommandButton_Click(object sender, RoutedEventArgs e)
        {
            // Also filters out menu items that are not command entries, whose DataContext is not
            // an OperatorCommand.
            if (sender is not MenuItem menuItem || menuItem.DataContext is not OperatorCommand operatorCommand)
            {
                return;
            }

            // The menu item's Parent is the ContextMenu built in AddToCanvas, whose DataContext
            // was set to the FloorMapItem.
            FloorMapItem item = (FloorMapItem)((ContextMenu)menuItem.Parent).DataContext;
            HardwareType hardwareType = Converter.ObjectType2HardwareType(item.ObjectType);

            // treeForm is assumed set, as it is once the control has loaded inside a tree form.
            treeForm!.LongTask.Start(LongTaskType.SendCommand);
            try
            {
                var message = new CommandMessage
                {
                    ObjectID = item.ObjectID,
                    ObjectType = item.ObjectType,
                    HardwareType = hardwareType,
                    CommandID = operatorCommand.Command
                };

                // A failure is reported and the method then ends normally; nothing is retried.
                await operatorCommands.SendOperatorCommand(message);
            }
            catch (Exception ex)
            {
                treeForm!.LongTask.Finish(LongTaskType.SendCommand);
                this.RequestErrorParce(ex);
            }
            treeForm!.LongTask.Finish(LongTaskType.SendCommand);
        }

        /// <summary>
        /// Opens video for the camera whose context menu was clicked by handing its ObjectID to the
        /// main window, if the main window implements IMainWindow.
        /// </summary>
        private void LiveVideo_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not MenuItem menuItem || menuItem.DataContext is OperatorCommand)
            {
                return;
            }

            // Same route back to the item as in CommandButton_Click: menu item, parent
            // ContextMenu, its DataContext.
            FloorMapItem cameraMapItem = (FloorMapItem)((ContextMenu)menuItem.Parent).DataContext;

            // If the main window does not implement IMainWindow, the click does nothing.
            if (Application.Current.MainWindow is IMainWindow mainWindow)
            {
                mainWindow.ShowHistoricalVideo(0, cameraMapItem.ObjectID);
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Builds an empty in-memory record for a map not yet stored on the server and shows the
        /// placeholder plan picture instead of downloading one.
        /// </summary>
        private async Task CreateDetaledValue()
        {
            // Takes the tree node's ID, or 0 when there is no node.
            var tempDetailed = new FloorMapDetailed() { ID = this.FloorMapTree?.ID ?? 0 };

            // A new map has no plan yet, so the bundled placeholder is shown until the user picks
            // one.
            this.FloorImageControl.Source = new BitmapImage(new Uri("/Images/FloorMap/FloorPlanNotFound.png", UriKind.Relative));

            tempDetailed.EndEdit();
            tempDetailed.BeginEdit();
            // Waits for any load still running so it cannot assign its record after this one.
            await this.LoadDetaledTask;
            this.DetailedValue = null!;
            // The canvas is not cleared here; callers remove the old icons before calling this.
            this.DetailedValue = tempDetailed;
        }

        /// <summary>
        /// Detaches the mirror handler from the current record; callers run it before DetailedValue
        /// is replaced so the old record does not keep updating the tree node.
        /// </summary>
        private void RemoveEventHandler()
        {
            if (this.DetailedValue is not null)
            {
                this.DetailedValue.PropertyChanged -= DetailedValue_PropertyChanged;
            }
        }

        /// <summary>
        /// Detaches the click handlers that AddToCanvas attached to a context menu's items, so
        /// removed icons leave no handlers behind. A null menu is skipped.
        /// </summary>
        private void ContentMenuRemoveHandlers(ContextMenu? contextMenu)
        {
            if (contextMenu is not null)
            {
                // Only MenuItem entries are visited; the separator is not a MenuItem and is passed
                // over.
                foreach (MenuItem menu in contextMenu.Items.OfType<MenuItem>())
                {
                    if (menu.DataContext is not null)
                    {
                        menu.Click -= CommandButton_Click;
                    }
                    else if (menu.Tag is int type && type == 15)
                    {
                        menu.Click -= LiveVideo_Click;
                        menu.DataContext = null;
                    }
                    else if (menu.Tag is int type2 && type2 == 10)
                    {
                        menu.Click -= CustomImageButton_Click;
                        menu.DataContext = null;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick per-state custom pictures for one item in a modal dialog and applies
        /// the result. Types the dialog no longer marks as custom are removed, changed custom types
        /// are updated in place or added as new entries, and the map and tree node are flagged as
        /// changed before the icon is redrawn.
        /// </summary>
        private void CustomImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not MenuItem menuItem)
            {
                return;
            }

            // The menu item's DataContext is the Image set in AddToCanvas; any other value ends
            // the handler.
            var image = menuItem.DataContext as Image;
            if (image is null)
            {
                return;
            }

            var mapItem = image.DataContext as FloorMapItem;
            if (mapItem is null)
            {
                return;
            }

            // The dialog is owned by and centred on this control's window and uses its icon.
            var parent = Window.GetWindow(this);
            FloorItemImages frm = new FloorItemImages(mapItem);
            frm.Icon = parent.Icon;
            frm.Owner = parent;
            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Anything other than an OK result (false or null) leaves the item unchanged.
            var showDialog = frm.ShowDialog();
            if (showDialog != true)
            {
                return;
            }

            // delete old images
            foreach (var oldImg in mapItem.Images.Where(oldImg => !frm.ImageSourceControl.CustomImages.Any(x => x.IsCustom && x.ImageType == oldImg.ImageType)).ToArray())
            {
                // ToArray above copies the removals first because Images is modified in this loop.
                mapItem.Images.Remove(oldImg);
            }

            // change or add images
            foreach (var image2 in frm.ImageSourceControl.CustomImages.Where(x => x.IsCustom && x.HasChanged))
            {
                // One entry per ImageType is assumed: the first match is replaced, and an
                // unmatched type is added.
                var oldImg = mapItem.Images.FirstOrDefault(x => x.ImageType == image2.ImageType);
                if (oldImg == null)
                {
                    // New entries get ID int.MaxValue and HasChanges so they can be told apart
                    // from pictures already stored on the server.
                    mapItem.Images.Add(new FloorMapItemImage { ID = int.MaxValue, ImageType = image2.ImageType, ImageSource = image2.Image, HasChanges = true });
                }
                else
                {
                    oldImg.ImageSource = image2.Image;
                    oldImg.HasChanges = true;
                }
            }

            // Both the tree node and the record are flagged, the tree node for showing unsaved
            // state and the record for what is saved.
            this.FloorMapTree.HasChanges = this.DetailedValue!.HasChanges = true;
            // Redraws with the new pictures straight away; a removed custom picture falls back to
            // the bundled one.
            SetImageSource(image);
        }

        /// <summary>
        /// Mirrors the record's Name, Description and TenantID edits onto the tree node so the tree
        /// shows them before saving. Any other property change is ignored here.
        /// </summary>
        private void DetailedValue_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.FloorMapTree.Name = this.DetailedValue!.Name;
                return;
            }
            else if (e.PropertyName == "Description")
            {
                this.FloorMapTree.Description = this.DetailedValue!.Description;
                return;
            }
            else if (e.PropertyName == "TenantID")
            {
                // Changing the tenant also empties the item list and removes every icon from the
                // canvas, so the map starts with no placed items.
                this.FloorMapTree.TenantID = this.DetailedValue!.TenantID;

                // Items are cleared before the icons are removed; the shared removal loop then
                // detaches each menu's handlers.
                this.DetailedValue!.Items.Clear();
                foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).ToArray())
                {
                    ContentMenuRemoveHandlers(imageHolder.ContextMenu);
                    this.ImageHolder.Children.Remove(imageHolder);
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs each time the control is shown: clears the unloaded flag, resumes polling when a
        /// record is present, finds the hosting tree form and sets up its buttons and scrolling. It
        /// retries itself at ContextIdle priority until the main window can be found, so the scroll
        /// bar settings are applied only once it exists.
        /// </summary>
        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared first so async work started after this point can restart the timer again.
            this.ControlUnloaded = false;

            // Without a record there is nothing to poll; the load path starts polling through
            // RefreshStatuses instead.
            if (this.DetailedValue is not null)
            {
                EnableTimer();
            }

            // A control not hosted inside an ITreeForm skips all the tree form setup below.
            treeForm = this.FindParent<ITreeForm>();
            if (treeForm is null)
            {
                return;
            }
            // Called before the main-window check, so a retry calls ShowHideButtons again.
            treeForm.ShowHideButtons(this);

            // BeginInvoke at ContextIdle queues a fresh attempt once the dispatcher is less busy;
            // this repeats until the main window is found.
            if (this.GetMainWindow() is null)
            {
                // Main window not found yet - try again
                this.Dispatcher.BeginInvoke(() => { WindowControl_Loaded(sender, e); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                return;
            }

            // The host's scroll bars are turned off while this control is shown and restored to
            // Auto on Unloaded.
            treeForm.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            treeForm.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        /// <summary>
        /// Stops all background activity when the control leaves the tree: marks it unloaded so
        /// pending awaits do not restart polling, disposes the timer, releases any drag capture,
        /// detaches from the record and gives the host back its scroll bars.
        /// </summary>
        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Set first so any refresh finishing after this point sees it and does not re-enable a
            // timer.
            this.ControlUnloaded = true;

            // The timer is disabled, unhooked and disposed, and the field set to null, so a later
            // Loaded goes through EnableTimer and creates a new one.
            DisableTimer();
            if (stateTimer is not null)
            {
                stateTimer.Elapsed -= StateTimer_Elapsed;
                stateTimer.Dispose();
                stateTimer = null;
            }

            if (treeForm is null)
            {
                return;
            }

            // Releases any icon still capturing the mouse so a drag does not outlive the control.
            treeForm_Deactivated(sender, e);
            RemoveEventHandler();
            // Restores the scroll bars that Loaded turned off.
            treeForm.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            treeForm.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Ends any drag in progress by sending each capturing icon through the button-up handler,
        /// which clears the press flag and releases the capture.
        /// </summary>
        private void treeForm_Deactivated(object? sender, EventArgs e)
        {
            foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem))
            {
                var floorMapItem = (FloorMapItem)imageHolder.DataContext;
                // The check reads WPF's own capture state on the Image; the button-up handler
                // releases it only if the item's IsMouseCaptured flag is also set.
                if (imageHolder.IsMouseCaptured)
                {
                    this.Image_MouseLeftButtonUp(imageHolder, null);
                }
            }
        }

        /// <summary>
        /// Lets the user choose a new plan picture from disk, shows it at once and stores its path
        /// in the record's FloorImageFile for saving.
        /// </summary>
        private void ChangeFloorImageButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".jpg";
            // The first filter entry limits the picker to jpg and png; the second shows all files.
            dlg.Filter = "Images (*.jpg, *.png)|*.jpg;*.png|All files (*.*)|*.*";

            // Cancel or close leaves the current plan unchanged.
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // OnLoad reads the file at once, and IgnoreImageCache makes sure a file with the
                // same path that changed on disk is read again rather than served from WPF's
                // cache.
                bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmapImage.UriSource = new Uri(dlg.FileName);
                bitmapImage.EndInit();

                FloorImageControl.Source = bitmapImage;
                // Only the path is stored here; reading the file happens when the map is saved.
                this.DetailedValue!.FloorImageFile = dlg.FileName;
                this.FloorMapTree.HasChanges = true;
            }
            catch (Exception ex)
            {
                // A file that cannot be decoded is reported with the full exception text and
                // leaves the previous plan and path unchanged.
                ThemedMessageBox.Show("Load Image", ex.ToString(), MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
        }

        /// <summary>
        /// Selection from the side list clears the grab offset, because this selection did not come
        /// from a press on the icon.
        /// </summary>
        private void SelectedDevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            startDrag = new Point();
            SelectFloorItem();
        }

        /// <summary>
        /// Moves the highlight to SelectedFloorItem: every other icon is unselected first, then the
        /// chosen item is marked selected and its icon is moved 4 pixels up and left and redrawn at
        /// 32×32, keeping its centre in place.
        /// </summary>
        private void SelectFloorItem()
        {
            // false keeps SelectedFloorItem, which this method needs next.
            UnselectAll(false);

            if (SelectedFloorItem is null)
            {
                return;
            }

            // The item is marked selected even when its icon is not found on the canvas.
            SelectedFloorItem.IsSelected = true;
            var selected = ImageHolder.Children.OfType<Image>().FirstOrDefault(x => x.DataContext == SelectedFloorItem);
            if (selected is null)
            {
                return;
            }

            // Must pair with the +4 in UnselectAll and the +4 in Image_MouseMove, or icons drift
            // by 4 pixels on each select and deselect.
            Canvas.SetLeft(selected, Canvas.GetLeft(selected) - 4);
            Canvas.SetTop(selected, Canvas.GetTop(selected) - 4);

            // Redrawing after the shift gives the selected picture and 32×32 size.
            SetImageSource(selected);
        }

        /// <summary>
        /// Removes the selected item after a Yes confirmation: it is taken out of the record, its
        /// icon and menu handlers are removed, the list is refreshed and the tree node flagged as
        /// changed.
        /// </summary>
        private void DeleteItemButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectedFloorItem is assumed set when this button is clicked; its FullName is shown
            // in the question.
            if (ThemedMessageBox.Show("Floor map", $"Do you really want to delete object \"{SelectedFloorItem!.FullName}\"",
                MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }) == MessageBoxResult.Yes)
            {
                // Kept in a local because UnselectAll sets SelectedFloorItem to null.
                var selectedItem = SelectedFloorItem;
                UnselectAll();

                // Removing the item from Items drops it from the record; the icon is looked up by
                // reference below and removed separately.
                DetailedValue!.Items.Remove(selectedItem);
                var imageToRemove = this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).FirstOrDefault(x => ((FloorMapItem)x.DataContext) == selectedItem);

                if (imageToRemove is not null)
                {
                    ContentMenuRemoveHandlers(imageToRemove.ContextMenu);
                    this.ImageHolder.Children.Remove(imageToRemove);
                }

                ((ListCollectionView)this.DevicesListSource.View)?.Refresh();
                // The record itself is not flagged here; only the tree node's HasChanges is set.
                this.FloorMapTree.HasChanges = true;
            }
        }

        /// <summary>
        /// Opens the add-device dialog from the service provider, and on OK builds a new item at
        /// 0,0 for the chosen device and type with any custom pictures picked in the dialog. The
        /// item is added to the record, drawn with an immediate status poll, and selected.
        /// </summary>
        private async void AddDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            var parent = Window.GetWindow(this);
            // GetService returns null if FloorMapAddDevice is not registered; the null-forgiving
            // operator assumes it is.
            var frm = serviceProvider.GetService<FloorMapAddDevice>()!;
            frm.Map = this.DetailedValue!;
            frm.Icon = parent.Icon;
            frm.Owner = parent;
            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            frm.TreeForm = treeForm;

            var showDialog = frm.ShowDialog();
            if (showDialog != true)
            {
                return;
            }

            // ID int.MaxValue marks the item as not yet stored, the same marker used for new maps
            // and new images.
            var newItem = new FloorMapItem()
            {
                ID = int.MaxValue,
                ItemType = frm.MapItemType,
                ObjectID = frm.SelectedDevice.ID,
                ObjectName = frm.SelectedDevice.Name,
                ObjectType = frm.SelectedDevice.ObjectType,
                X = 0,
                Y = 0,
                Images = new ObservableCollection<FloorMapItemImage>(),
            };

            // Only pictures the dialog marks as custom are copied; the others fall back to bundled
            // pictures in SetImageSource.
            foreach (var customImage in frm.ImageSourceControl.CustomImages)
            {
                if (customImage.IsCustom)
                {
                    newItem.Images.Add(new FloorMapItemImage { ID = int.MaxValue, ImageType = customImage.ImageType, ImageSource = customImage.Image, HasChanges = true });
                }
            }

            DetailedValue!.Items.Add(newItem);
            this.FloorMapTree.HasChanges = this.DetailedValue!.HasChanges = true;
            // true polls statuses right away so the new icon shows its live state instead of its
            // default.
            await AddToCanvas(newItem, true);

            // UnselectAll clears highlights and SelectedFloorItem before the new item becomes the
            // selection.
            if (this.SelectedFloorItem is not null)
            {
                UnselectAll();
            }
            this.SelectedFloorItem = newItem;
        }

        /// <summary>
        /// A press on the bare canvas clears the selection.
        /// </summary>
        private void ImageHolder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UnselectAll();
        }

        /// <summary>
        /// Pushes the name box's current text through its binding so binding validation runs, and
        /// reports false when that binding has an error. Only the name field is checked.
        /// </summary>
        public bool Validate()
        {
            bool validated = true;
            var floorMapNameBoxBinding = this.FloorMapNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty!)!;
            // UpdateSource forces the value into the source now, so an edit still in the box is
            // validated too.
            floorMapNameBoxBinding.UpdateSource();
            if (floorMapNameBoxBinding.HasError)
            {
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Throws away unsaved edits by tearing down the canvas and binding and then rebuilding
        /// from scratch: a new map gets a fresh empty record, a stored map is reloaded from the
        /// server. The list is then re-bound, re-sorted and refreshed, and the selection cleared.
        /// </summary>
        public async void Cancel()
        {
            // The same teardown as a DataContext switch, so no icon, handler or binding from the
            // edited record survives.
            this.DevicesListSource.Source = null;
            RemoveEventHandler();
            foreach (var imageHolder in this.ImageHolder.Children.OfType<Image>().Where(x => x.DataContext is FloorMapItem).ToArray())
            {
                ContentMenuRemoveHandlers(imageHolder.ContextMenu);
                this.ImageHolder.Children.Remove(imageHolder);
            }

            this.FloorImageControl.Source = null;
            var temp = this.FloorMapTree;
            this.FloorMapTree = null!;
            this.FloorMapTree = temp;

            // A map never saved has nothing on the server to go back to, so it is reset to an
            // empty record.
            if (this.FloorMapTree.ID == int.MaxValue)
            {
                await CreateDetaledValue();
            }
            else
            {
                // An unloaded control stops after the teardown and does not fetch anything.
                if (this.ControlUnloaded)
                {
                    return;
                }

                // Waits for any earlier load before starting the reload, as the DataContext
                // handler does.
                while (!this.LoadDetaledTask.IsCompleted)
                {
                    await this.LoadDetaledTask;
                }
                LoadDetaledTask = LoadDetaledValue(this.FloorMapTree.ID);
                await LoadDetaledTask;

                if (DetailedValue is null)
                {
                    return;
                }
            }

            // A new map skips the null check, because CreateDetaledValue always leaves a record
            // set.
            this.DevicesListSource.Source = this.DetailedValue.Items;
            this.DevicesListSource.View.SortDescriptions.Clear();
            this.DevicesListSource.View.SortDescriptions.Add(new System.ComponentModel.SortDescription("FullName", System.ComponentModel.ListSortDirection.Ascending));

            // The subscription removed at the start is attached again to the new record.
            this.DetailedValue!.PropertyChanged += DetailedValue_PropertyChanged;
            UnselectAll();
            ((ListCollectionView)this.DevicesListSource.View)?.Refresh();
        }
    }
}
