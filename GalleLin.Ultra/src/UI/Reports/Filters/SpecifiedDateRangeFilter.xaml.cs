/*
 * Report filter holding a name and a day count. DateRange parses the text on each read, and
 * ValidateFilterValues accepts only a positive result, showing the invalid message otherwise. Each
 * text edit raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// A named length of time, entered in days.
    /// </summary>
    public partial class SpecifiedDateRangeFilter : UserControl, IReportFilter, INotifyPropertyChanged, ISpecifiedDateRangeFilter
    {
        public SpecifiedDateRangeFilter()
        {
            InitializeComponent();
        }

        public SpecifiedDateRangeFilter(string name, TimeSpan dateRange) : this()
        {
            NameControl.Text = name;
            // TotalDays may be fractional, so 36 hours is written as 1.5; double.TryParse reads it
            // back using the current culture.
            DaysTextBox.Text = dateRange.TotalDays.ToString();
        }

        /// <summary>
        /// Zero when the text is not a number of days.
        /// </summary>
        public TimeSpan DateRange => double.TryParse(DaysTextBox.Text, out double days) ? TimeSpan.FromDays(days) : TimeSpan.Zero;

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool ValidateFilterValues()
        {
            // Text that does not parse becomes zero, so it fails here in the same way as zero or
            // negative days.
            bool valid = DateRange > TimeSpan.Zero;
            InvalidTextBlock.Visibility = valid ? Visibility.Collapsed : Visibility.Visible;
            return valid;
        }

        private void DaysTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SpecifiedDateRange"));
        }
    }
}
