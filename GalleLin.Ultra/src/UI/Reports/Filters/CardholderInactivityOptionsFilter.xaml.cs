/*
 * Shows three cardholder inactivity options for a report, each held by one checkbox. The
 * properties read the checkboxes directly, and CheckBox_CheckChanged raises PropertyChanged under
 * the property name of whichever box changed, so listeners learn which option moved. The
 * parameterless constructor builds the XAML, and the other one applies initial states after it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class CardholderInactivityOptionsFilter : UserControl, IReportFilter, INotifyPropertyChanged, ICardholderInactivityOptionsFilter
    {
        #region [ Constructors ]

        /// <summary>
        /// Leaves all three boxes in the states the XAML gives them.
        /// </summary>
        public CardholderInactivityOptionsFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after InitializeComponent, so the XAML handlers are already wired. A box set to
        /// true raises CheckBox_CheckChanged before anyone can have subscribed.
        /// </summary>
        public CardholderInactivityOptionsFilter(bool showDisabledCards, bool showExpiredUsers, bool showUsersWithoutCards)
            // Call default constructor
            : this()
        {
            ShowDisabledCardsCheckBox.IsChecked = showDisabledCards;
            ShowExpiredUsersCheckBox.IsChecked = showExpiredUsers;
            ShowUsersWithoutCardsCheckBox.IsChecked = showUsersWithoutCards;
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Unchecked and indeterminate both read as false.
        /// </summary>
        public bool ShowDisabledCards { get => ShowDisabledCardsCheckBox.IsChecked == true; }

        /// <summary>
        /// True only when the box is checked, as with ShowDisabledCards.
        /// </summary>
        public bool ShowExpiredUsers { get => ShowExpiredUsersCheckBox.IsChecked == true; }

        public bool ShowUsersWithoutCards { get => ShowUsersWithoutCardsCheckBox.IsChecked == true; }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// No combination of options is rejected, so validation always succeeds.
        /// </summary>
        public bool ValidateFilterValues()
        {
            return true;
        }

        #endregion 

        #region [ Raise ]

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A sender that is not a CheckBox is ignored. A checkbox other than the three known ones
        /// reports its own Name instead of a property name.
        /// </summary>
        private void CheckBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            if (sender is not CheckBox checkBox)
                return;

            // The raised name is the matching property name, for example "ShowDisabledCards".
            string propertyName = checkBox == ShowDisabledCardsCheckBox ? nameof(ShowDisabledCards)
                : checkBox == ShowExpiredUsersCheckBox ? nameof(ShowExpiredUsers)
                : checkBox == ShowUsersWithoutCardsCheckBox ? nameof(ShowUsersWithoutCards)
                : checkBox.Name;
            RaisePropertyChanged(propertyName);
        }

        #endregion
    }
}
