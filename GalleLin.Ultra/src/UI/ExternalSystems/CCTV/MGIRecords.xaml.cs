/*
 * Shows paged picture records for the CctvCamera set as the DataContext, fetched in pages of 20
 * through the MgiRecordsCache on the parent tree form's selected item. When loaded, it hides the
 * tree form's standard buttons, inserts its own "Load more" button and clicks it once to fetch the
 * first page. Unloading removes that button again. requestOffset is the shared paging cursor: each
 * load advances it, while a change of search time or camera resets it to zero and re-enables the
 * button. Record buttons and images pass a record's Url to ProcessStart or delete the record
 * through the cache.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for MGIRecords.xaml
    /// </summary>
    public partial class MGIRecords : System.Windows.Controls.UserControl, IUIType
    {
        /// <summary>
        /// Set once in the constructor. It is Visible only when the operator's first rights entry
        /// for CCTV_Picture is Delete or AllRights, so later rights changes do not update it.
        /// </summary>
        public Visibility IsDeleteButtonVisibile { get;}
        public DateTime SearchTimeFrom
        {
            get => (DateTime)GetValue(SearchTimeFromProperty);
            set => SetValue(SearchTimeFromProperty, value);
        }

        public DateTime SearchTimeTo
        {
            get => (DateTime)GetValue(SearchTimeToProperty);
            set => SetValue(SearchTimeToProperty, value);
        }

        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.CCTV_Picture;

        private Button? loadMoreButton;
        private ITreeForm? tree;

        /// <summary>
        /// Defaults to midnight today. Any change runs SearchTimeChanged through the static
        /// callback.
        /// </summary>
        public static readonly DependencyProperty SearchTimeFromProperty =
            DependencyProperty.Register(
                nameof(SearchTimeFrom),
                typeof(DateTime),
                typeof(MGIRecords),
                new(DateTime.Today, SearchTimeChanged));

        /// <summary>
        /// Defaults to the last second of today, because Today plus one day minus one second gives
        /// 23:59:59.
        /// </summary>
        public static readonly DependencyProperty SearchTimeToProperty =
            DependencyProperty.Register(
                nameof(SearchTimeTo),
                typeof(DateTime),
                typeof(MGIRecords),
                new(DateTime.Today.AddDays(1).AddSeconds(-1), SearchTimeChanged));

        private System.Windows.Data.CollectionViewSource viewSource;
        /// <summary>
        /// Offset of the next page to request. It is reset to zero whenever the records are
        /// cleared.
        /// </summary>
        private int requestOffset = 0;
        private const int requestLimit = 20;

        private static void SearchTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MGIRecords)?.SearchTimeChanged();
        }

        public MGIRecords(GlobalData globalData)
        {
            var rights = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == GalleLin.Common.UIInterface.CCTV_Picture);
            IsDeleteButtonVisibile = rights?.Right == GalleLin.Common.Rights.Delete || rights?.Right == GalleLin.Common.Rights.AllRights ? Visibility.Visible : Visibility.Collapsed;

            InitializeComponent();

            viewSource = (System.Windows.Data.CollectionViewSource)Resources["RecordsSource"];
        }

        /// <summary>
        /// Only resets state and does not fetch anything. The next Load more click starts again at
        /// offset zero.
        /// </summary>
        private void SearchTimeChanged()
        {
            if (DataContext is CctvCamera camera)
                camera.Records?.Clear();

            requestOffset = 0;

            if (loadMoreButton != null)
                loadMoreButton.IsEnabled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If no ITreeForm parent is found, nothing is set up: loadMoreButton stays null and no
            // records are loaded.
            tree = this.FindParent<GalleLin.Ultra.Interfaces.ITreeForm>();
            if (tree == null)
                return;

            tree.DeleteButtonControl.Visibility = Visibility.Collapsed;
            tree.NewButtonControl.Visibility = Visibility.Collapsed;
            tree.SaveButtonControl.Visibility = Visibility.Collapsed;
            tree.CancelButtonControl.Visibility = Visibility.Collapsed;

            // Copies its layout from the tree's Delete button so that it matches the other bottom
            // buttons.
            loadMoreButton = new Button { Content = "Load more" };
            loadMoreButton.HorizontalAlignment = tree.DeleteButtonControl.HorizontalAlignment;
            loadMoreButton.VerticalAlignment = tree.DeleteButtonControl.VerticalAlignment;
            loadMoreButton.Height = tree.DeleteButtonControl.Height;
            loadMoreButton.MinWidth = tree.DeleteButtonControl.MinWidth;
            loadMoreButton.Margin = tree.DeleteButtonControl.Margin;

            tree.BottomButtonsStackPanel.Children.Insert(0, loadMoreButton);
            loadMoreButton.Click += loadMore_Click;

            tree.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            tree.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            // Unloaded does not reset requestOffset. After pages have been fetched, reloading the
            // control keeps its position instead of fetching the first page again. Raising
            // ClickEvent runs loadMore_Click.
            if (requestOffset == 0)
                loadMoreButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tree == null || loadMoreButton == null)
                return;

            // Removing the handler and the button keeps a later Loaded from leaving a second
            // button in the panel.
            loadMoreButton.Click -= loadMore_Click;
            tree.BottomButtonsStackPanel.Children.Remove(loadMoreButton);

            loadMoreButton = null;
            tree = null;
        }

        private async void loadMore_Click(object sender, RoutedEventArgs e)
        {
            var camera = this.DataContext as CctvCamera;

            if (tree == null || camera == null)
                return;

            MgiRecordsCache? cache = tree.RootTreeSelectedItem.Cache as MgiRecordsCache;

            if (cache == null)
                return;

            // The offset is advanced before the await, so a click during a fetch asks for the next
            // page. For example, the first click sends 0 and sets the cursor to 20, and the second
            // sends 20. When GetRecords returns false, the button stays disabled until the search
            // time or camera changes.
            var offset = requestOffset;
            requestOffset += requestLimit;

            if (!await cache.GetRecords(tree, camera, offset) && loadMoreButton != null)
                loadMoreButton.IsEnabled = false;
        }

        private void DownloadRecord_Clicked(object sender, RoutedEventArgs e)
        {
            var url = (sender as Button)?.DataContext is MgiRecord record ? record.Url : string.Empty;

            if (string.IsNullOrEmpty(url))
                return;

            this.ProcessStart(url);
        }

        private async void DeleteRecord_Clicked(object sender, RoutedEventArgs e)
        {
            var camera = this.DataContext as CctvCamera;
            var record = (sender as Button)?.DataContext is MgiRecord _record ? _record : null;

            if (camera == null || record == null || camera.MGICamera == null)
                return;

            // Records with ID zero are not sent for deletion.
            if (record.ID == 0 || tree == null)
                return;

            MgiRecordsCache? cache = tree.RootTreeSelectedItem.Cache as MgiRecordsCache;

            if (cache == null)
                return;

            // The record is removed from the local list only when the cache reports success.
            if (await cache.Delete(tree, camera, record.ID))
                camera.Records?.Remove(record);
        }

        private void ImageMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only images whose cursor is Hand react. The event is marked handled before the Url
            // check, so it stops there even when the Url is empty.
            if (((Image)sender).Cursor != Cursors.Hand)
                return;

            e.Handled = true;

            var url = (sender as Image)?.DataContext is MgiRecord record ? record.Url : string.Empty;

            if (string.IsNullOrEmpty(url))
                return;

            this.ProcessStart(url);
        }

        /// <summary>
        /// The old camera's Records is set to null and paging is reset, but only when the old value
        /// was a CctvCamera.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is CctvCamera oldCamera)
            {
                oldCamera.Records = null;
                requestOffset = 0;
                if (loadMoreButton != null)
                    loadMoreButton.IsEnabled = true;
            }

            // Before Loaded, loadMoreButton is null and nothing is fetched here, so the first page
            // then comes from Window_Loaded.
            if (e.NewValue is CctvCamera)
                loadMoreButton?.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
