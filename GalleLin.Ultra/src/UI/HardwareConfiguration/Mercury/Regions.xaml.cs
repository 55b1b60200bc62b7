/*
 * Lets a user assign readers to a region as entry or exit readers, and remove them, by editing the
 * Readers collection of the MercuryRegion held in the DataContext. When the DataContext becomes a
 * region, two views over that one collection are filtered by IsOut into assigned entry and exit
 * lists, each sorted by ReaderName. The add handlers look up the chosen reader id in the cached
 * MercuryReader list and append a new MercuryRegionReader. The remove handlers delete the row
 * selected in the matching grid. After each change RefreshReaders re-runs the filters of the
 * available-reader views, and AvailableReaderFilter rejects readers that the region already holds.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    public partial class Regions : UserControl, IValidateForm, IUIType, ICancelForm
    {
        private readonly GlobalData globalData;

        public CollectionViewSource TenantListSource { get; }

        public CollectionViewSource EntryReadersSource { get; }
        public CollectionViewSource ExitReadersSource { get; }
        public CollectionViewSource EnterAssignedReadersSource { get; }
        public CollectionViewSource ExitAssignedReadersSource { get; }
        public SelectedReader SelectedReader { get; }

        public Visibility TenantVisibility
        {
            get
            {
                // Collapsed unless the license has an enabled MultiTenant optional feature. The
                // value is computed afresh on every read.
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenant))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public UIInterface UIType => UIInterface.MercuryRegionsUIType;

        /// <summary>
        /// The sources are created before InitializeComponent, so XAML bindings to these get-only
        /// properties see non-null objects.
        /// </summary>
        public Regions(GlobalData globalData)
        {
            this.globalData = globalData;
            SelectedReader = new SelectedReader();

            TenantListSource = new CollectionViewSource();

            EntryReadersSource = new CollectionViewSource();
            ExitReadersSource = new CollectionViewSource();
            EnterAssignedReadersSource = new CollectionViewSource();
            ExitAssignedReadersSource = new CollectionViewSource();

            InitializeComponent();
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, leaves every source as it was.
            if (e.NewValue is MercuryRegion dc)
            {
                // Both assigned sources share one Readers collection. Their filters split it by
                // IsOut, so each record shows in exactly one list.
                EnterAssignedReadersSource.Source = dc.Readers;
                ExitAssignedReadersSource.Source = dc.Readers;

                // The cast needs Readers to be an IList, because that is the case in which WPF
                // builds a ListCollectionView.
                var enterAssignedView = (ListCollectionView)EnterAssignedReadersSource.View;
                enterAssignedView.Filter = AssignedEnterFilter;
                // Clearing first stops sort descriptions from piling up each time the DataContext
                // switches to another region.
                enterAssignedView.SortDescriptions.Clear();
                enterAssignedView.SortDescriptions.Add(new SortDescription("ReaderName", ListSortDirection.Ascending));

                var exitAssignedView = (ListCollectionView)ExitAssignedReadersSource.View;
                exitAssignedView.Filter = AssignedExitFilter;
                exitAssignedView.SortDescriptions.Clear();
                exitAssignedView.SortDescriptions.Add(new SortDescription("ReaderName", ListSortDirection.Ascending));

                RefreshReaders();
                ((ListCollectionView)EntryReadersSource.View).MoveCurrentToFirst();
                ((ListCollectionView)ExitReadersSource.View).MoveCurrentToFirst();
            }
        }

        private void EntryAdd_Click(object sender, RoutedEventArgs e)
        {
            var region = DataContext as MercuryRegion;
            // Resolves the id in SelectedReader.EnterReader against the cache. If the cache is
            // empty or has no match, nothing is added.
            var reader = globalData.Cache.Get<MercuryReader>()?.FirstOrDefault(x => x.ID == SelectedReader.EnterReader);

            if (reader is null || region is null)
                return;

            // IsOut false routes the record into the entry list. ReaderName is copied so the
            // assigned list can sort and display it without using the cache.
            region.Readers.Add(new MercuryRegionReader
            {
                IsOut = false,
                ReaderID = reader.ID,
                RegionID = region.ID,
                ReaderName = reader.Name
            });

            // Re-runs the available-reader filters so the change shows in those lists.
            RefreshReaders();
        }

        private void EntryRemove_Click(object sender, RoutedEventArgs e)
        {
            var region = DataContext as MercuryRegion;
            // Only the row selected in the entry grid is removed. With no selection, nothing
            // happens.
            var reader = EnterAssignedReadersGrid.SelectedItem as MercuryRegionReader;

            if (reader is null || region is null)
                return;

            region.Readers.Remove(reader);

            RefreshReaders();
        }

        private void ExitAdd_Click(object sender, RoutedEventArgs e)
        {
            var region = DataContext as MercuryRegion;
            var reader = globalData.Cache.Get<MercuryReader>()?.FirstOrDefault(x => x.ID == SelectedReader.ExitReader);

            if (reader is null || region is null)
                return;

            // IsOut true sends the record to the exit list.
            region.Readers.Add(new MercuryRegionReader
            {
                IsOut = true,
                ReaderID = reader.ID,
                RegionID = region.ID,
                ReaderName = reader.Name
            });

            RefreshReaders();
        }

        private void ExitRemove_Click(object sender, RoutedEventArgs e)
        {
            var region = DataContext as MercuryRegion;
            var reader = ExitAssignedReadersGrid.SelectedItem as MercuryRegionReader;

            if (reader is null || region is null)
                return;

            region.Readers.Remove(reader);

            RefreshReaders();
        }

        public void Cancel()
        {
            // This only re-filters the views. Additions or removals already made to Readers stay
            // in place.
            RefreshReaders();
        }

        public bool Validate()
        {
            var isValid = true;

            // UpdateSource pushes the typed text into the bound property now, so any binding error
            // appears even if focus never left the box.
            var nameBindingExpression = NameBox.GetBindingExpression(TextEditBase.TextProperty);
            nameBindingExpression.UpdateSource();

            if (nameBindingExpression.HasError)
                isValid = false;

            return isValid;
        }

        /// <summary>
        /// Refresh re-applies each view's filter. The current item moves to the first entry only
        /// when nothing is chosen, so an existing choice is kept. For example, with EnterReader
        /// null, the first reader still available becomes current.
        /// </summary>
        private void RefreshReaders()
        {
            var entryView = EntryReadersSource.View as ListCollectionView;
            if (entryView != null)
            {
                entryView.Refresh();
            }
            if (SelectedReader.EnterReader == null && entryView != null)
            {
                entryView.MoveCurrentToFirst();
            }

            var exitView = ExitReadersSource.View as ListCollectionView;
            if (exitView != null)
            {
                exitView.Refresh();
            }
            if (SelectedReader.ExitReader == null && exitView != null)
            {
                exitView.MoveCurrentToFirst();
            }
        }

        private bool AssignedExitFilter(object obj)
        {
            return obj is MercuryRegionReader scr && scr.IsOut;
        }

        private bool AssignedEnterFilter(object obj)
        {
            return obj is MercuryRegionReader scr && !scr.IsOut;
        }

        /// <summary>
        /// For example, if reader ID 5 is already in region.Readers, this returns false and the
        /// reader is hidden. When the DataContext is not a region, every reader is rejected.
        /// </summary>
        internal bool AvailableReaderFilter(object obj)
        {
            var reader = obj as MercuryReader;
            var region = DataContext as MercuryRegion;
            if (reader is null || region is null)
                return false;

            return region.Readers.Any(x => x.ReaderID == reader.ID) is false;
        }
    }
}
