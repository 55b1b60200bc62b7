/*
 * Keeps the historical log request in a HistoricalLogViewModel bound to the request grid, fills
 * the record type and category choices, and sends the request through IHistoricalLog when View is
 * clicked. The category list box writes its selection into the request as comma-separated numbers.
 * Before sending, the view model's indexer checks the start time and then the categories; the
 * first error is shown and nothing is sent.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HistoricalLog;
using GalleLin.Ultra.ViewModels.HistoricalLog;

namespace GalleLin.Ultra
{
    /// <summary>
    /// The historical log screen: the operator sets the time range (today by default), the record
    /// type, a text and the categories (all by default), and View sends the request
    /// (IHistoricalLog.Get, HistoricalLogViewModel.GetRequest).
    /// </summary>
    public partial class HistoricalLogView : UserControl, IUIType
    {
        private readonly IHistoricalLog historicalLog;
        private readonly HistoricalLogViewModel request;

        public HistoricalLogView(IHistoricalLog historicalLog)
        {
            this.historicalLog = historicalLog;
            InitializeComponent();

            // The default range covers all of today, from midnight to 23:59:59, one second before
            // the next midnight.
            request = new HistoricalLogViewModel
            {
                StartTime = DateTime.Today,
                EndTime = DateTime.Today.AddDays(1).AddSeconds(-1)
            };
            RequestGrid.DataContext = request;

            RecordTypeComboBox.ItemsSource = Enum.GetValues<ViewHistoricalLogRecordsType>();
            CategoriesListBox.ItemsSource = Enum.GetValues<FilterCategory>().Where(x => x != FilterCategory.None && x != FilterCategory.AllEvents).ToList();
            // None and AllEvents are left out of the choices, and SelectAll must follow setting
            // ItemsSource so every listed category starts selected.
            CategoriesListBox.SelectAll();
        }

        public UIInterface UIType => UIInterface.HistoricalLog;

        private void HistoricalLogView_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            // Inside a tree form this screen hides the form's list controls; outside one, nothing
            // is changed.
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
        }

        private void CategoriesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection gives an empty string, which the SelectedCategories check in
            // ViewButton_Click then sees.
            request.SelectedCategories = string.Join(',', CategoriesListBox.SelectedItems.Cast<FilterCategory>().Select(x => (int)x));
        }

        private async void ViewButton_Click(object sender, RoutedEventArgs e)
        {
            // The indexer returns a property's validation error, or empty when valid; the
            // categories are checked only when the start time passes.
            string error = request[nameof(HistoricalLogViewModel.StartTime)];
            if (string.IsNullOrEmpty(error))
            {
                error = request[nameof(HistoricalLogViewModel.SelectedCategories)];
            }

            if (!string.IsNullOrEmpty(error))
            {
                ThemedMessageBox.Show("Historical Log", error, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            try
            {
                await historicalLog.Get(request.GetRequest(), CancellationToken.None);
            }
            catch (Exception ex)
            {
                // A request failure is turned into a message for the operator instead of escaping
                // this async void handler.
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
        }
    }
}
