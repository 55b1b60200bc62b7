/*
 * Lets a report user pick a start and end date-time in two editors and exposes them through the
 * filter interfaces. It flags the range invalid unless the start is strictly before the end. Both
 * editors start out covering today as a whole day. Each editor or checkbox change is reported
 * through PropertyChanged so listeners can react.
 */
using GalleLin.ReportCommon.Filters;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class DateTimeRangeFilter : UserControl, IReportFilter, IDateTimeRangeFilter
    {
        /// <summary>
        /// These are the fallbacks for an empty editor and are fixed at construction, so a getter
        /// read after midnight still returns the day the control was built.
        /// </summary>
        private readonly DateTime defaultDateFrom;
        private readonly DateTime defaultDateTo;

        public DateTimeRangeFilter()
        {
            defaultDateFrom = DateTime.Today;
            // This is the last second of today: a control built on day D gets D 00:00:00 to D
            // 23:59:59, which passes validation.
            defaultDateTo = DateTime.Today.AddDays(1).AddSeconds(-1);

            InitializeComponent();

            DateTimeFromControl.EditValue = defaultDateFrom;
            DateTimeToControl.EditValue = defaultDateTo;
        }

        public DateTimeRangeFilter(bool isAllInclusiveOnly)
            : this()
        {
            // The box is always checked here. With isAllInclusiveOnly, both it and the time-range
            // option are collapsed, so the user cannot change that choice.
            AllInclusive.IsChecked = true;
            AllInclusive.Visibility = isAllInclusiveOnly ? Visibility.Collapsed : Visibility.Visible;
            TimeRangeInDateRange.Visibility = isAllInclusiveOnly ? Visibility.Collapsed : Visibility.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsInclusive
        {
            // An indeterminate (null) checkbox counts as not inclusive.
            get { return AllInclusive.IsChecked.GetValueOrDefault(); }
        }

        public DateTime DateTimeFrom
        {
            get
            {
                if (DateTimeFromControl.EditValue == null) return defaultDateFrom;
                return ((DateTime)DateTimeFromControl.EditValue);
            }
            set { DateTimeFromControl.EditValue = value; }
        }

        public DateTime DateTimeTo
        {
            get {
                if (DateTimeToControl.EditValue == null) return defaultDateTo;
                return ((DateTime)DateTimeToControl.EditValue); }
            set { DateTimeToControl.EditValue = value; }
        }

        public bool ValidateFilterValues()
        {
            // The comparison is strict, so equal start and end values are rejected.
            bool flag = DateTimeFrom < DateTimeTo;

            RangeIsInvalidTextBlock.Visibility = flag ? Visibility.Hidden : Visibility.Visible;
            return flag;
        }

        private void AllInclusive_Checked(object sender, RoutedEventArgs e)
        {
            RaisePropertyChanged("DateTimeRangeIsInclusive");
        }

        private void DateTimeFrom_ValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            RaisePropertyChanged("DateTimeRangeFrom");
        }

        private void DateTimeTo_ValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            RaisePropertyChanged("DateTimeRangeTo");
        }
    }


}
