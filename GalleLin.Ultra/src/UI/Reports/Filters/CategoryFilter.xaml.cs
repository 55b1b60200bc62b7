/*
 * Offers a drop-down of FilterCategory values labelled by their description attributes, exposes
 * the chosen one as Category, and raises PropertyChanged whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class CategoryFilter : System.Windows.Controls.UserControl, IReportFilter, INotifyPropertyChanged, ICategoryFilter
    {

        #region [ Constructor ]

        public CategoryFilter()
        {
            InitializeComponent();

            // Keys are the enum's int values, so SelectedValue holds a boxed int that Category
            // casts back to FilterCategory.
            var categoriesItemsSource = new Dictionary<int, string>();
            foreach (FilterCategory item in Enum.GetValues(typeof(FilterCategory)))
            {
                int enumIndex = (int)item;

                categoriesItemsSource.Add(enumIndex, AttributeHelper.GetDescriptionAttribute(item));
            }
            CategoriesList.SelectedValuePath = "Key";
            CategoriesList.DisplayMemberPath = "Value";
            CategoriesList.ItemsSource = categoriesItemsSource;
            // Starts on the enum's default value, cast to int to match the dictionary keys.
            CategoriesList.SelectedValue = (int)default(FilterCategory);
        }

        public CategoryFilter(FilterCategory filterCategory)
            // Call default constructor
            : this()
        {
            // Runs after the default constructor, replacing its initial selection with the
            // supplied category.
            CategoriesList.SelectedValue = (int)filterCategory;
        }

        #endregion

        #region [ Properties ]

        public FilterCategory Category
        {
            // Returns the enum default when nothing is selected or the selection is not an int.
            get => CategoriesList.SelectedValue != null && CategoriesList.SelectedValue is int ? (FilterCategory)CategoriesList.SelectedValue : default;
        }

        #endregion

        #region [ Raise ]

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region [ Methods ]

        public bool ValidateFilterValues()
        {
            return true;
        }

        private void CategoriesList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Notifies under the enum type's name "FilterCategory" rather than the property name
            // Category.
            RaisePropertyChanged(nameof(FilterCategory));
        }

        #endregion
    }
}
