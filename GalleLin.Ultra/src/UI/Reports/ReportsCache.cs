/*
 * Groups the report types held in the shared global cache by report category and shows one
 * category at a time in a tree form's sorted list. PreLoadCache must run before any category
 * method shows data. It requests report types and report categories from the server in parallel,
 * then reads the report types from globalData.Cache into the category lookup. Each category method
 * swaps the form's source to that category's collection and sorts it by name. The form's
 * completeness flag is cleared during the swap and set again afterwards.
 */
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Reports;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.Reports {
    public class ReportsCache : CacheBase {
        /// <summary>
        /// Key is each report type's ReportCategory cast to the enum. The value collections are
        /// bound directly to views, so repeated calls for one category return the same instance.
        /// </summary>
        private Dictionary<ReportCategories, ObservableCollection<ReportType>> CategoryToReportTypes;
        public ReportsCache(GlobalData globalData)
        : base(globalData) {
            CategoryToReportTypes = new Dictionary<ReportCategories, ObservableCollection<ReportType>>();
        }

        public async Task PreLoadCache(ITreeForm form) {
            // Loading happens only while the lookup is empty. If the cache holds no report types,
            // the lookup stays empty and the next call requests the data again.
            if ( CategoryToReportTypes.Count == 0 ) {
                IReportTypes reportTypes = (System.Windows.Application.Current as App).serviceProvider.GetRequiredService<IReportTypes>();
                // Both requests run concurrently, and the grouping loop below waits for both to
                // complete.
                await Task.WhenAll(
                    DataReceiverHelper.GetServerData<ReportType>(this, form, globalData, () => reportTypes.GetList(form.ContentHolder, form)),
                    DataReceiverHelper.GetServerData<ReportCategory>(this, form, globalData, () => reportTypes.CategoriesGetList(form.ContentHolder, form))
                    );
                foreach ( ReportType t in globalData.Cache.Get<ReportType>() ) {
                    // A bucket is created the first time a category appears. For example, three
                    // report types with categories A, A, B give two entries holding two items and
                    // one item.
                    if ( !CategoryToReportTypes.ContainsKey((ReportCategories)t.ReportCategory) ) {
                        CategoryToReportTypes[(ReportCategories)t.ReportCategory] = new ObservableCollection<ReportType>();
                    }
                    CategoryToReportTypes[(ReportCategories)t.ReportCategory].Add(t);
                }
            }
        }

        /// <summary>
        /// Unknown or empty categories get a new, unstored empty collection. A view bound to it
        /// will not see report types added by a later load.
        /// </summary>
        private ObservableCollection<ReportType> GetSource(ReportCategories category) {
            if ( !CategoryToReportTypes.ContainsKey(category) ) {
                return new ObservableCollection<ReportType>();
            }
            return CategoryToReportTypes[category];
        }

        public Task CardholderReports(ITreeForm form) {
            // The flag stays false while the source and sort are being replaced, so the form can
            // tell that the list is not yet settled.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.Cardholder);
            // A CollectionViewSource over an ObservableCollection yields a ListCollectionView,
            // which this cast relies on.
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            // Clearing first keeps sort descriptions from piling up when the same form switches
            // between categories.
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        public Task ConfigurationReports(ITreeForm form) {
            // Same steps as CardholderReports, for the Configuration category.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.Configuration);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        public Task EventReports(ITreeForm form) {
            // Same steps as CardholderReports, for the Events category.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.Events);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        public Task StatusReports(ITreeForm form) {
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.Status);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        public Task TimeAndAttendanceReports(ITreeForm form) {
            // Same steps as CardholderReports, for the time and attendance category; the last sort
            // step is repeated by VisitorsReports below.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.TimeAndAttendance);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        public Task VisitorsReports(ITreeForm form) {
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = GetSource(ReportCategories.Visitors);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ReportType.Name), ListSortDirection.Ascending));
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }
    }
}
