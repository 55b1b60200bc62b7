/*
 * Shows a dockable grid of live camera tiles that the user fills by dragging cameras from a sorted
 * list. It saves the grid shape, the left column width and each tile's camera ID as JSON, in one
 * file per operator company and window type, and restores them when the view first loads. The grid
 * interleaves tile rows and columns with splitter rows and columns, so n tiles across takes 2n-1
 * definitions, and the row and column callbacks rebuild it in place. The view also keeps one to
 * four sibling live-view panels open in the main window's dock manager, following WindowCount.
 * HasChanges records any unsaved edit, and the closing check reads it.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems
{
    public partial class CctvLiveView : UserControl, ILongTask, IIsMessageShown, ICacheConsumer, ITreeForm, IRemoveOnCloseEvent, IOpenObject, IEditButtons
    {
        #region DependencyProperties

        /// <summary>
        /// Set to true by grid reshapes, splitter drags and the ChangesMade callback handed to each
        /// tile. A successful save and the end of a layout load clear it, and OnClousing reads it.
        /// </summary>
        public static readonly DependencyProperty HasChangesProperty = DependencyProperty.Register("HasChanges", typeof(bool), typeof(CctvLiveView), new PropertyMetadata(false));
        public bool HasChanges
        {
            get { return (bool)GetValue(HasChangesProperty); }
            set { SetValue(HasChangesProperty, value); }
        }

        /// <summary>
        /// Defaults to 1, which matches the single tile placed in the constructor. WPF runs the
        /// callback only when the value actually changes, so setting 1 again does not rebuild the
        /// grid.
        /// </summary>
        public static readonly DependencyProperty RowsCountProperty = DependencyProperty.Register("RowsCount", typeof(int), typeof(CctvLiveView), new PropertyMetadata(1, RowsCountChanged));
        public int RowsCount
        {
            get { return (int)GetValue(RowsCountProperty); }
            set { SetValue(RowsCountProperty, value); }
        }
        private static void RowsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((CctvLiveView)d).RowsCountChanged((int)e.NewValue);

        /// <summary>
        /// Mirror of RowsCount for columns: defaults to 1, and the callback adds or removes
        /// splitter and tile columns.
        /// </summary>
        public static readonly DependencyProperty ColumnsCountProperty = DependencyProperty.Register("ColumnsCount", typeof(int), typeof(CctvLiveView), new PropertyMetadata(1, ColumnsCountChanged));
        public int ColumnsCount
        {
            get { return (int)GetValue(ColumnsCountProperty); }
            set { SetValue(ColumnsCountProperty, value); }
        }
        private static void ColumnsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((CctvLiveView)d).ColumnsCountChanged((int)e.NewValue);

        /// <summary>
        /// The constructor assigns this before IsInitSettingsRestored is set, so the callback
        /// returns at once and opens or closes no panels during construction.
        /// </summary>
        public static readonly DependencyProperty WindowCountProperty = DependencyProperty.Register("WindowCount", typeof(int), typeof(CctvLiveView), new PropertyMetadata(1, WindowCountChanged));
        public int WindowCount
        {
            get { return (int)GetValue(WindowCountProperty); }
            set { SetValue(WindowCountProperty, value); }
        }
        private static void WindowCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((CctvLiveView)d).WindowCountChanged((int)e.NewValue);

        /// <summary>
        /// Selects the layout file name and the dock panel name the view matches. Only
        /// CCTVLiveView1 shows the window count editor.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty = DependencyProperty.Register("WindowType", typeof(OpenedWindowTypes), typeof(CctvLiveView), new PropertyMetadata(OpenedWindowTypes.CCTVLiveView1, WindowTypeChanged));
        public OpenedWindowTypes WindowType
        {
            get { return (OpenedWindowTypes)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }
        private static void WindowTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((CctvLiveView)d).WindowTypeChanged((OpenedWindowTypes)e.NewValue);

        #endregion

        private readonly IServiceProvider serviceProvider;
        private readonly ICctvCameras cameras;
        private readonly GlobalData globalData;
        private readonly AppSettings settings;

        /// <summary>
        /// Guard for WindowCountChanged; it stays false until the constructor has applied the saved
        /// window count.
        /// </summary>
        private bool IsInitSettingsRestored;
        /// <summary>
        /// Loaded can be raised more than once, for example when the control is moved within the
        /// visual tree, so this keeps the camera and layout load to the first time.
        /// </summary>
        private bool winWasLoaded;

        public CollectionViewSource CamerasListViewSource { get; private set; }
        public LongTaskHelper LongTask { get; private set; }
        public IList<CCTVType> IsMessageShown { get; }
        /// <summary>
        /// Represents the FrameworkElement that the interface is linked to
        /// </summary>
        public FrameworkElement FrameworkElement => this;
        /// <summary>
        /// Keys for the two LongTask entries: both are started in RootWindow_Loaded, LoadCameras
        /// finishes the first and WindowLoaded finishes the second.
        /// </summary>
        enum LongTaskType { LoadCameras, LoadLayout }

        public CctvLiveView(IServiceProvider serviceProvider, ICctvCameras cameras, GlobalData globalData, AppSettings settings)
        {
            this.serviceProvider = serviceProvider;
            this.cameras = cameras;
            this.globalData = globalData;
            this.settings = settings;

            LongTask = new LongTaskHelper();
            CamerasListViewSource = new CollectionViewSource();
            // The camera list binds it as the resource FilteredSortedSource.
            Resources["FilteredSortedSource"] = CamerasListViewSource;
            WindowCount = settings.LiveViewWindowCount;
            IsInitSettingsRestored = true;

            // Upper limit for the window count editor, the same as the clamp in
            // WindowCountChanged.
            const int MAX_WINDOW_COUNT = 4;
            IsMessageShown = new List<CCTVType>();
            InitializeComponent();
            // The first tile sits at cell (0,0), so with the default 1x1 size the grid needs no
            // splitters. Later tiles are created only by the row and column callbacks.
            var camera = serviceProvider.GetService<LiveViewCamera>();
            camera.ChangesMade = ChangesMade;
            Grid.SetRow(camera, 0);
            Grid.SetColumn(camera, 0);
            // Each tile gets the current grid size through bindings to this control, which is
            // named RootWindow.
            camera.SetBinding(LiveViewCamera.RowsProperty, new Binding("RowsCount") { ElementName = "RootWindow" });
            camera.SetBinding(LiveViewCamera.ColumnsProperty, new Binding("ColumnsCount") { ElementName = "RootWindow" });
            CamerasGrid.Children.Add(camera);
            WindowCountText.MaxValue = MAX_WINDOW_COUNT;
        }


        private void RootWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (winWasLoaded)
                return;
            winWasLoaded = true;

            // Both tasks are marked as running before the deferred load starts, so the busy state
            // covers the time until the dispatcher gets to WindowLoaded.
            LongTask.Start(LongTaskType.LoadCameras);
            LongTask.Start(LongTaskType.LoadLayout);
            // ApplicationIdle priority runs the load after pending layout and rendering work, so
            // the empty view appears first.
            Dispatcher.BeginInvoke(new Action(async () => await WindowLoaded()), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Loads the camera list first, because saved IDs can only be matched against the loaded
        /// cameras. Any read or parse error is caught and the grid is left as it is, while finally
        /// still finishes the LoadLayout task.
        /// </summary>
        public async Task WindowLoaded()
        {
            await LoadCameras();

            var path = GetFileName();
            try
            {
                if (!File.Exists(path))
                    return;
                // Layout restore needs the cached cameras as an ObservableCollection<CctvCamera>;
                // any other source skips it.
                if (!(CamerasListViewSource.Source is ObservableCollection<CctvCamera> allCameras))
                    return;
                var json = await File.ReadAllTextAsync(path);

                var layout = JsonConvert.DeserializeObject<CctvLiveViewLayout>(json);
                if (layout != null && layout.Cameras != null)
                {
                    // The saved width is a whole pixel count, written by SaveLayoutButton_Click.
                    LeftColumn.Width = new GridLength(layout.LeftColWidth, GridUnitType.Pixel);
                    // These setters run the row and column callbacks synchronously, so the tiles
                    // enumerated just below already match the saved shape.
                    RowsCount = layout.Rows;
                    ColumnsCount = layout.Columns;

                    // Example for a 2x2 layout: the tiles sit at (row,col) (0,0), (2,0), (0,2),
                    // (2,2), and this order gives (0,0), (2,0), (0,2), (2,2), column first.
                    var liveViewCameras = CamerasGrid.Children.OfType<LiveViewCamera>().OrderBy(x => Grid.GetColumn(x)).ThenBy(x => Grid.GetRow(x)).ToArray();
                    // The i-th saved ID goes to the i-th LiveViewCamera in column-then-row order,
                    // which is the order SaveLayoutButton_Click writes. Extra IDs or extra tiles are
                    // ignored.
                    for (var i = 0; i < layout.Cameras.Length && i < liveViewCameras.Length; i++)
                    {
                        var ID = layout.Cameras[i];
                        // ID 0 marks a tile that had no camera when it was saved.
                        if (ID == 0)
                            continue;
                        // An ID missing from the current camera cache leaves that tile unassigned.
                        var cam = allCameras.FirstOrDefault(x => x.ID == ID);
                        if (cam != null)
                            liveViewCameras[i].SetCamera(cam);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                LongTask.Finish(LongTaskType.LoadLayout);
            }
            CommandManager.InvalidateRequerySuggested();
            // Setting RowsCount and ColumnsCount above marked the view as changed, so the freshly
            // loaded state is reset to unchanged here. The early returns for a missing file or an
            // unexpected source skip this line.
            HasChanges = false;
        }

        /// <summary>
        /// Asks the server for the camera list through GetServerData and then reads the cameras
        /// from the shared cache, not from the call's own result. The LoadCameras task is finished
        /// whether or not the request fails; a failure goes to RequestErrorParce.
        /// </summary>
        public async Task LoadCameras()
        {
            try
            {
                await this.GetServerData(this, globalData, () => cameras.GetList(this, this));
                CamerasListViewSource.Source = globalData.Cache.Get<CctvCamera>();
                // CustomSort exists only on ListCollectionView, so the default view is cast before
                // the name sorter is set.
                var view = (ListCollectionView)CamerasListViewSource.View;
                view.CustomSort = new ByNameSorter();
                view.MoveCurrentToFirst();
            }
            catch (Exception exc)
            {
                LongTask.Finish(LongTaskType.LoadCameras);
                this.RequestErrorParce(exc, null);
            }
            LongTask.Finish(LongTaskType.LoadCameras);
        }



        /// <summary>
        /// Even row indices hold tiles and odd ones hold horizontal splitters. Example: going from
        /// 3 to 2 rows changes the target from 5 definitions to 3. The first pass removes row 4 and
        /// its tiles, and the second removes splitter row 3 with its splitter.
        /// </summary>
        private void RowsCountChanged(int newValue)
        {
            var style = FindResource("HorizontalGridSplitter") as Style;
            var req = 2 * newValue - 1;
            while (CamerasGrid.RowDefinitions.Count > req)
            {
                // Index of the last row definition. Its children are removed before the definition
                // itself, so no element is left pointing at a missing row.
                var rowCount = CamerasGrid.RowDefinitions.Count - 1;
                foreach (var child in CamerasGrid.Children
                    .OfType<UIElement>()
                    .Where(x => Grid.GetRow(x) == rowCount)
                    .ToArray())
                    CamerasGrid.Children.Remove(child);

                CamerasGrid.RowDefinitions.RemoveAt(rowCount);
            }

            while (req > CamerasGrid.RowDefinitions.Count)
            {
                // Odd rows are sized Auto so they take only the height of their horizontal
                // splitter.
                CamerasGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                var splitter = new GridSplitter();
                Grid.SetColumnSpan(splitter, CamerasGrid.ColumnDefinitions.Count);
                Grid.SetRow(splitter, CamerasGrid.RowDefinitions.Count - 1);
                if (style != null)
                    splitter.Style = style;
                CamerasGrid.Children.Add(splitter);

                // The new tile row gets a 50-pixel minimum height, and one tile is added for each
                // even column index, where the tile columns are.
                CamerasGrid.RowDefinitions.Add(new RowDefinition { MinHeight = 50 });
                for (var x = 0; x < CamerasGrid.ColumnDefinitions.Count; x++)
                {
                    if (x % 2 == 1) continue;
                    var camera = serviceProvider.GetService<LiveViewCamera>();
                    camera.ChangesMade = ChangesMade;
                    Grid.SetColumn(camera, x);
                    Grid.SetRow(camera, CamerasGrid.RowDefinitions.Count - 1);
                    camera.SetBinding(LiveViewCamera.RowsProperty, new Binding("RowsCount") { ElementName = "RootWindow" });
                    camera.SetBinding(LiveViewCamera.ColumnsProperty, new Binding("ColumnsCount") { ElementName = "RootWindow" });
                    CamerasGrid.Children.Add(camera);
                }

                // Picks the splitters that do not carry the horizontal style, which are the
                // vertical ones, and stretches them over every row, including the two just added.
                foreach (var spl in CamerasGrid.Children.OfType<GridSplitter>().Where(x => x.Style != style))
                    Grid.SetRowSpan(spl, CamerasGrid.RowDefinitions.Count);
            }
            HasChanges = true;
        }

        /// <summary>
        /// Column counterpart of RowsCountChanged: even column indices hold tiles, odd ones hold
        /// vertical splitters, and the target is 2n-1 definitions.
        /// </summary>
        private void ColumnsCountChanged(int newValue)
        {
            var style = FindResource("VerticalGridSplitter") as Style;
            var req = 2 * newValue - 1;
            while (CamerasGrid.ColumnDefinitions.Count > req)
            {
                var columnCount = CamerasGrid.ColumnDefinitions.Count - 1;
                foreach (var child in CamerasGrid.Children
                    .OfType<UIElement>()
                    .Where(x => Grid.GetColumn(x) == columnCount)
                    .ToArray())
                    CamerasGrid.Children.Remove(child);

                CamerasGrid.ColumnDefinitions.RemoveAt(columnCount);
            }

            while (req > CamerasGrid.ColumnDefinitions.Count)
            {
                CamerasGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                // PreviousAndNext lets the splitter resize the tile columns on each side of its
                // own column.
                var splitter = new GridSplitter { ResizeBehavior = GridResizeBehavior.PreviousAndNext };
                Grid.SetColumn(splitter, CamerasGrid.ColumnDefinitions.Count - 1);
                // A new vertical splitter spans all current rows. Later row growth extends it
                // through the loop in RowsCountChanged.
                Grid.SetRowSpan(splitter, CamerasGrid.RowDefinitions.Count);
                if (style != null)
                    splitter.Style = style;
                CamerasGrid.Children.Add(splitter);

                CamerasGrid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 50 });
                for (var y = 0; y < CamerasGrid.RowDefinitions.Count; y++)
                {
                    // Tiles go only in even rows, since odd rows belong to horizontal splitters.
                    if (y % 2 == 1) continue;
                    var camera = serviceProvider.GetService<LiveViewCamera>();
                    camera.ChangesMade = ChangesMade;
                    Grid.SetRow(camera, y);
                    Grid.SetColumn(camera, CamerasGrid.ColumnDefinitions.Count - 1);
                    camera.SetBinding(LiveViewCamera.RowsProperty, new Binding("RowsCount") { ElementName = "RootWindow" });
                    camera.SetBinding(LiveViewCamera.ColumnsProperty, new Binding("ColumnsCount") { ElementName = "RootWindow" });
                    CamerasGrid.Children.Add(camera);
                }

                // Stretches the horizontal splitters, those without the vertical style, across
                // every column, including the new ones.
                foreach (var spl in CamerasGrid.Children.OfType<GridSplitter>().Where(x => x.Style != style))
                    Grid.SetColumnSpan(spl, CamerasGrid.ColumnDefinitions.Count);
            }
            HasChanges = true;
        }

        /// <summary>
        /// Handed to each tile as its ChangesMade callback, so edits inside a tile mark the view as
        /// changed.
        /// </summary>
        private void ChangesMade() => HasChanges = true;


        /// <summary>
        /// Starts a copy drag with the camera under the pointer. DoDragDrop returns only when the
        /// drag ends, and a press that hits no camera item starts nothing.
        /// </summary>
        private void CamerasList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listView = (ListBox)sender;

            if (!(GetDataFromListBox(listView, e.GetPosition(listView)) is CctvCamera cam)) return;
            DragDrop.DoDragDrop(listView, cam, DragDropEffects.Copy);
        }

        private void SaveLayoutButton_Click(object sender, RoutedEventArgs e)
        {
            var layout = new CctvLiveViewLayout();
            // The cast drops the fraction, so a width of 240.7 pixels is saved as 240.
            layout.LeftColWidth = (int)LeftColumn.Width.Value;
            layout.Rows = RowsCount;
            layout.Columns = ColumnsCount;
            // One ID per tile, in column-then-row order; a maximized tile counts at the cell kept in
            // its Tag. WindowLoaded maps them back by that same order and skips ID 0.
            layout.Cameras = CamerasGrid.Children.OfType<LiveViewCamera>().OrderBy(x => x.Tag is Tuple<int, int> cell ? cell.Item2 : Grid.GetColumn(x)).ThenBy(x => x.Tag is Tuple<int, int> cell ? cell.Item1 : Grid.GetRow(x)).Select(x => x.ID).ToArray();

            // HasChanges is cleared only after the file is written; on an error the message is
            // shown and the changes stay marked.
            try
            {
                string path = GetFileName();
                File.WriteAllText(path, JsonConvert.SerializeObject(layout));
                HasChanges = false;
            }
            catch (Exception exc)
            {
                ThemedMessageBox.Show("CCTV Live View", exc.Message,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
        }

        /// <summary>
        /// Strips invalid file name characters by splitting on them and joining the pieces, so "A/B
        /// Co" becomes "AB Co". Window 1 keeps the "_LiveView.json" suffix and every other window
        /// uses its enum name, for example "{company}_CCTVLiveView2.json". All files sit in one
        /// fixed subfolder of the local application-data folder.
        /// </summary>
        private string GetFileName()
        {
            var company = string.Concat(globalData.Operator.CompanyName.Split(Path.GetInvalidFileNameChars()));
            var fileName = WindowType == OpenedWindowTypes.CCTVLiveView1 ? $"{company}_LiveView.json" : $"{company}_{WindowType}.json";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", fileName);
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(Application.Current.MainWindow is IMainWindow mainWin) )
                return;
            // A panel matches by its exact window type name or by that name followed by "__"; the
            // same rule is used in WindowCountChanged.
            var layout = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(mainWin.DockManager).OfType<DevExpress.Xpf.Docking.LayoutPanel>().FirstOrDefault(x => x.Name == WindowType.ToString() || x.Name.StartsWith($"{WindowType}__"));
            if (layout == null)
                return;
            mainWin.DockManager.DockController.Close(layout);
        }


        /// <summary>
        /// Hit-tests the point and walks up the visual tree until an element is the container of a
        /// list item, then returns that item. It returns null when nothing is hit or when the walk
        /// reaches the ListBox itself.
        /// </summary>
        private static object? GetDataFromListBox(ListBox source, Point point)
        {
            var element = source.InputHitTest(point) as UIElement;
            if (element != null)
            {
                object? data = DependencyProperty.UnsetValue;
                while (data == DependencyProperty.UnsetValue)
                {
                    data = source.ItemContainerGenerator.ItemFromContainer(element);
                    if (data == DependencyProperty.UnsetValue)
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    if (element == source)
                        return null;
                }
                if (data != DependencyProperty.UnsetValue)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// Moving any splitter changes the saved pixel sizes, so it marks the view as changed.
        /// </summary>
        private void GridSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) => HasChanges = true;

        /// <summary>
        /// Collapses every other child, splitters included, and stretches this tile over the whole
        /// grid from (0,0). Its real cell is kept in Tag as (row, column), which
        /// SaveLayoutButton_Click reads so the saved order does not change.
        /// </summary>
        private void MaximizeView(object sender, ExecutedRoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;
            if (button == null) return;
            var camera = button.FindParent<LiveViewCamera>();
            if (camera == null) return;
            camera.IsMaximized = true;
            foreach (UIElement child in CamerasGrid.Children)
            {
                if (child != camera) child.Visibility = Visibility.Collapsed;
            }
            camera.Tag = new Tuple<int, int>(Grid.GetRow(camera), Grid.GetColumn(camera));
            Grid.SetRow(camera, 0);
            Grid.SetColumn(camera, 0);
            Grid.SetColumnSpan(camera, CamerasGrid.ColumnDefinitions.Count);
            Grid.SetRowSpan(camera, CamerasGrid.RowDefinitions.Count);
        }

        /// <summary>
        /// Maximize and restore are always allowed; the handlers themselves ignore sources that are
        /// not buttons inside a tile.
        /// </summary>
        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// IsMaximized is cleared even when Tag holds no saved cell, and in that case the tile
        /// keeps its span and the other children stay collapsed.
        /// </summary>
        private void RestoreView(object sender, ExecutedRoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;
            if (button == null) return;
            var camera = button.FindParent<LiveViewCamera>();
            if (camera == null) return;
            camera.IsMaximized = false;
            var tag = camera.Tag as Tuple<int, int>;
            if (tag == null) return;

            Grid.SetColumnSpan(camera, 1);
            Grid.SetRowSpan(camera, 1);
            Grid.SetRow(camera, tag.Item1);
            Grid.SetColumn(camera, tag.Item2);
            camera.Tag = null;

            foreach (UIElement child in CamerasGrid.Children)
            {
                if (child != camera) child.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clamps the value to 1..4, then walks window types 1 to 4. It opens a missing panel whose
        /// index is within the count and closes an open one above it. Example: changing 3 to 2
        /// leaves panels 1 and 2, closes panel 3 and ignores the absent panel 4. The clamped count
        /// is then saved to the settings. Because the method is async void, errors are caught here
        /// and shown in a message box.
        /// </summary>
        private async void WindowCountChanged(int newValue)
        {
            if (!IsInitSettingsRestored) return; 

            if (newValue < 1)
                newValue = 1;
            if (newValue > 4)
                newValue = 4;

            try
            {
                if (!(Application.Current.MainWindow is IMainWindow mainWin))
                    return;

                var currentlayout = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(mainWin.DockManager)
                        .OfType<DevExpress.Xpf.Docking.LayoutPanel>()
                        .FirstOrDefault(x => x.Name == WindowType.ToString() || x.Name.StartsWith($"{WindowType}__"));
                // Without this view's own panel there is no caption image to copy and no panel to
                // reactivate, so nothing is changed.
                if (currentlayout == null) return; 

                for (var i = 1; i <= 4; i++)
                {
                    // Builds the enum value from its name, for example "CCTVLiveView3" for i = 3.
                    var windowType = Converter.ToEnum<OpenedWindowTypes>($"CCTVLiveView{i}");
                    var layout = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(mainWin.DockManager)
                        .OfType<DevExpress.Xpf.Docking.LayoutPanel>()
                        .FirstOrDefault(x => x.Name == windowType.ToString() || x.Name.StartsWith($"{windowType}__"));
                    if (layout == null && i <= newValue)
                    {
                        var cctvLiveView = serviceProvider.GetService<CctvLiveView>();
                        // WindowType is set before the view is shown, so its file name, panel
                        // lookup and window count editor visibility match the new panel.
                        cctvLiveView.WindowType = windowType;
                        await mainWin.ShowLayoutDocument(cctvLiveView, windowType, currentlayout.CaptionImage);
                    }
                    else if (layout != null && i > newValue)
                    {
                        // The closing view's HasChanges is cleared first, so its unsaved-changes
                        // check finds nothing to ask about.
                        if (layout.Content is CctvLiveView liveview) liveview.HasChanges = false;
                        mainWin.DockManager.DockController.Close(layout);
                    }
                    // Reactivated after each step so the panel that changed the count stays in
                    // front while others are opened or closed.
                    currentlayout.IsActive = true;
                }
                settings.LiveViewWindowCount = newValue;
                settings.Save();
            }
            catch (Exception exc)
            {
                ThemedMessageBox.Show("CCTV Live View", exc.Message,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
        }


        private void WindowTypeChanged(OpenedWindowTypes value)
        {
            // Only the first live view shows the window count editor.
            WindowCountBlock.Visibility = value == OpenedWindowTypes.CCTVLiveView1 ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Implementation for ITreeForm, IEditButtons


        #region UI
        /// <summary>
        /// These ITreeForm and IEditButtons members have no meaning for this view and throw
        /// NotSupportedException when used.
        /// </summary>
        public bool ItemsSortedSourceSorceCompletelySet { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public CollectionViewSource ItemsSortedSource { get => throw new NotSupportedException(); }
        public Button CancelButtonControl { get { throw new NotSupportedException(); } }
        public StackPanel BottomButtonsStackPanel { get { throw new NotSupportedException(); } }
        public ListBox DevicesList { get { throw new NotSupportedException(); } }
        public TreeFormElement RootTreeSelectedItem { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ScrollViewer ContentHolder { get { throw new NotSupportedException(); } }
        public ListBox RootTreeFormListControl { get { throw new NotSupportedException(); } }
        public DevExpress.Xpf.Editors.TextEdit QuickFilterTextBoxControl { get { throw new NotSupportedException(); } }
        public bool CheckHasChangesBeforSave { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public BusyIndicator BusyIndicator { get { throw new NotSupportedException(); } }
        public ComboBox ControllersListComboBoxControl { get { throw new NotSupportedException(); } }
        /// <summary>
        /// SaveButton Control
        /// </summary>
        public Button SaveButtonControl { get { throw new NotSupportedException(); } }
        /// <summary>
        /// DeleteButton Control
        /// </summary>
        public Button DeleteButtonControl { get { throw new NotSupportedException(); } }
        /// <summary>
        /// NewButton Control
        /// </summary>
        public Button NewButtonControl { get { throw new NotSupportedException(); } }
        /// <summary>
        /// CopyButton Control
        /// </summary>
        public Button CopyButtonControl { get { throw new NotSupportedException(); } }
        #endregion



        /// <summary>
        /// Forwards the interface event to the control's own SizeChanged event.
        /// </summary>
        event SizeChangedEventHandler ITreeForm.SizeChanged { add => base.SizeChanged += value; remove => base.SizeChanged -= value; }
        public void RefreshItemSorting() { throw new NotSupportedException(); }
        public void ItemsListRefresh() { throw new NotSupportedException(); }
        public Task SetFilterBySource<T>(ObservableCollection<T> source) where T : class { throw new NotSupportedException(); }
        public void ShowHideButtons(IUIType uiType) { throw new NotSupportedException(); }
        public void DeleteButtonEnabler(bool IsEnabled) { throw new NotSupportedException(); }
        public ViewModels.TreeFormState SaveAndSetFormState(Visibility visibility) { throw new NotSupportedException(); }
        public void RestoreFormState(ViewModels.TreeFormState formState) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns the control's own rendered height.
        /// </summary>
        double ITreeForm.ActualHeight { get { return base.ActualHeight; } }
        #endregion

        /// <summary>
        /// Returns false so closing goes on, and returns true only for a Cancel result. Yes saves
        /// through the same path as the save button; if that save fails, the error is shown and
        /// closing still goes ahead.
        /// </summary>
        public Task<bool> OnClousing()
        {
            if (HasChanges)
            {
                var result = ThemedMessageBox.Show("CCTV Live View", "Do you want to save the changes?",
                    MessageBoxButton.YesNo, MessageBoxResult.Yes,
                    new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        return Task.FromResult(true);
                    case MessageBoxResult.Yes:
                        SaveLayoutButton_Click(this, new RoutedEventArgs());
                        break;
                }
            }

            return Task.FromResult(false);
        }
        /// <summary>
        /// The view registers no close handlers, so there is nothing to remove.
        /// </summary>
        public void RemoveOnCloseEvent() { }
        public Task OpenObject(ObjectToOpen openObject) { throw new NotSupportedException(); }

        /// <summary>
        /// The view has no root or device list, so both visibility requests are ignored.
        /// </summary>
        public void ChangeListControlVisibility(Visibility? RootListVisibility = null, Visibility? DeviceListVisibility = null)
        {
        }
    }
}
