using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using CardholderField = GalleLin.Common.CardholderField;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Searches the cardholders: by the fields of the selected template (the cardholder control
    /// in search mode) or, as a custom search, by free text; the found cardholders are listed and
    /// a double-click opens one in the cardholders screen.
    /// </summary>
    public partial class CardholdersSearch : UserControl, IUIType
    {
        /// <summary>
        /// The most cardholders a search returns.
        /// </summary>
        const int MaxRowsCount = 1000;

        private readonly GlobalData globalData;
        private readonly CardholderControl cardholderControl;
        private readonly IServiceProvider serviceProvider;
        private readonly ISystemFreezeDateHelper systemFreezeDateHelper;
        private readonly AppSettings settings;
        private ITreeForm form;
        private bool isCustomSearchType;

        public static readonly DependencyProperty SearchResultSourceProperty =
            DependencyProperty.Register(nameof(SearchResultSource), typeof(ObservableCollection<Cardholder>), typeof(CardholdersSearch));
        public ObservableCollection<Cardholder> SearchResultSource
        {
            get { return (ObservableCollection<Cardholder>)GetValue(SearchResultSourceProperty); }
            set { SetValue(SearchResultSourceProperty, value); }
        }

        /// <summary>
        /// The cardholder templates (filled by the template cache).
        /// </summary>
        public CollectionViewSource CardholderTemplateSource { get; } = new();

        /// <summary>
        /// The templates offered to update the found cardholders with: a blank entry, then the
        /// templates view (added by the template cache).
        /// </summary>
        public CompositeCollection BacthCardholderUpdateTemplateSource { get; } = [new CardholderTemplate { ID = 0, Name = string.Empty }];

        public UIInterface UIType => UIInterface.CESearch;

        /// <summary>
        /// True: free-text search (the DataContext's Name); false: search by the fields of the
        /// template in the DataContext. It is set once the lists are loaded, so the control's
        /// lookup sources are filled here too.
        /// </summary>
        public bool IsCustomSearchType
        {
            get { return isCustomSearchType; }
            set
            {
                isCustomSearchType = value;
                CustomSearchPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                cardholderControl.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                FillSources();
            }
        }

        public CardholdersSearch(GlobalData globalData,
            CardholderControl cardholderControl,
            IServiceProvider serviceProvider,
            ISystemFreezeDateHelper systemFreezeDateHelper,
            AppSettings settings)
        {
            this.globalData = globalData;
            this.cardholderControl = cardholderControl;
            this.serviceProvider = serviceProvider;
            this.systemFreezeDateHelper = systemFreezeDateHelper;
            this.settings = settings;

            InitializeComponent();

            cardholderControl.IsSearchMode = true;
            cardholderControl.CardholderFormLabelFields = globalData.CardholderFormLabelFields;
            Grid.SetRow(cardholderControl, 1);
            SearchPanel.Children.Add(cardholderControl);
        }

        void FillSources()
        {
            var entries = globalData.Cache.Get<CardholderDropDownEntity>();
            cardholderControl.BadgeTypeSource = NewSource(entries, CardholderField.BadgeType);
            cardholderControl.CardClassSource = NewSource(entries, CardholderField.CardClass);
            cardholderControl.PrimaryLocationSource = NewSource(entries, CardholderField.PrimaryLocation);
            cardholderControl.DepartmentSource = NewSource(entries, CardholderField.Department);
            cardholderControl.EmployeeClassSource = NewSource(entries, CardholderField.EmployeeClass);
            cardholderControl.ParkingDesignationSource = NewSource(entries, CardholderField.ParkingDesignation);
            cardholderControl.ParkingAssignmentSource = NewSource(entries, CardholderField.ParkingAssignment);
            cardholderControl.CardFormatSource = new CollectionViewSource { Source = globalData.Cache.Get<CardFormat>() };
            cardholderControl.AccessLevelSource = new CollectionViewSource { Source = globalData.Cache.Get<AccessLevel>() };
            cardholderControl.TenantsSource = globalData.Cache.Get<Tenant>()?.ToList() ?? [];
            cardholderControl.UserFieldsSource = globalData.Cache.Get<CardholderCustomField>()?.ToList() ?? [];
        }

        static CollectionViewSource NewSource(ObservableCollection<CardholderDropDownEntity> entries, CardholderField field)
        {
            var source = new CollectionViewSource();
            CardholderWindow.SetDropDownSource(source, entries, field);
            return source;
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            if (form == null)
                return;

            // As in the templates screen: the holder's ScrollViewer would give the result grid
            // unlimited height.
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        private async void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            if (form == null)
                return;

            var cache = serviceProvider.GetRequiredService<CardholderTemplateCache>();
            cardholderControl.AcceptChanges();

            if (IsCustomSearchType)
            {
                if (DataContext is not BaseHardwareClass criteria)
                    return;
                SearchResultSource = await cache.CustomSearch(criteria, form, MaxRowsCount);
            }
            else
            {
                if (DataContext is not CardholderTemplate template)
                    return;
                SearchResultSource = await cache.Search(template, form, MaxRowsCount);
            }

            SearchPanel.Visibility = Visibility.Collapsed;
            SearchResult.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns from the found cardholders to the search criteria.
        /// </summary>
        public void BackButton_Click(object sender, RoutedEventArgs e)
        {
            SearchResult.Visibility = Visibility.Collapsed;
            SearchPanel.Visibility = Visibility.Visible;
        }

        private void ResultGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ResultGrid.SelectedItem is not Cardholder cardholder)
                return;

            // The cardholders screen opens (or comes forward) with this cardholder.
            (Application.Current.Resources["Cardholders"] as RoutedCommand)?.Execute(new ObjectToOpen(cardholder.ID, typeof(Cardholders)), Application.Current.MainWindow);
        }
    }
}
