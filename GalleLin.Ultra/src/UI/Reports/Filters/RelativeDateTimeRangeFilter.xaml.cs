/*
 * A WPF user control that sets a relative report time range as a TimeSpan offset. The offset is
 * either one of three presets from ReportFilterHelper (previous day, week or month) or a custom
 * value entered as days, hours and minutes. The Offset getter reads the radio buttons, and its
 * setter maps a value back onto them and the editors. Radio clicks and editor changes raise
 * PropertyChanged named "DateTimeRangeOffset".
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.ReportCommon;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Interaction logic for RelativeDateTimeRangeFilter.xaml
    /// </summary>
    public partial class RelativeDateTimeRangeFilter : UserControl, IReportFilter, INotifyPropertyChanged, IRelativeDateTimeRangeFilter
    {
        /// <summary>
        /// The presets are checked in order: day, week, month. If none is checked, the value is
        /// built from the three editors with seconds set to 0, the same way CustomOffset reads
        /// them.
        /// </summary>
        public TimeSpan Offset
        {
            get
            {
                if (PrevDayRadioButton.IsChecked.GetValueOrDefault())
                {
                    return ReportFilterHelper.Instance.PrevDay;
                }

                if (PrevWeekRadioButton.IsChecked.GetValueOrDefault())
                {
                    return ReportFilterHelper.Instance.PrevWeek;
                }

                if (PrevMonthRadioButton.IsChecked.GetValueOrDefault())
                {
                    return ReportFilterHelper.Instance.PrevMonth;
                }

                return new TimeSpan(Converter.ToInt32(Days.EditValue, 0), Converter.ToInt32(Hours.EditValue, 0), Converter.ToInt32(Minutes.EditValue, 0), 0);
            }
            set
            {

                // Only an exact match selects a preset. When one matches, the editors are disabled
                // and reset to zero so no stale custom value stays behind.
                if (value.CompareTo(ReportFilterHelper.Instance.PrevDay) == 0)
                {
                    PrevDayRadioButton.IsChecked = true;
                    CustomOffsetEnabled = false;
                    // clear the custom values for save
                    CustomOffset = TimeSpan.Zero;
                    return;
                }

                if (value.CompareTo(ReportFilterHelper.Instance.PrevWeek) == 0)
                {
                    PrevWeekRadioButton.IsChecked = true;
                    CustomOffsetEnabled = false;
                    // clear the custom values for save
                    CustomOffset = TimeSpan.Zero;
                    return;
                }

                if (value.CompareTo(ReportFilterHelper.Instance.PrevMonth) == 0)
                {
                    PrevMonthRadioButton.IsChecked = true;
                    CustomOffsetEnabled = false;
                    // clear the custom values for save
                    CustomOffset = TimeSpan.Zero;
                    return;
                }
                // else custom
                CustomRadioButton.IsChecked = true;
                CustomOffsetEnabled = true;
                CustomOffset = value;
            }
        }

        private TimeSpan CustomOffset
        {
            get
            {
                return new TimeSpan(Converter.ToInt32(Days.EditValue, 0), Converter.ToInt32(Hours.EditValue, 0), Converter.ToInt32(Minutes.EditValue, 0), 0);
            }
            set
            {
                // Only the days, hours and minutes parts are kept. For example, 1:30:45 becomes
                // Hours 1 and Minutes 30, and the 45 seconds are dropped.
                Days.EditValue = value.Days;
                Hours.EditValue = value.Hours;
                Minutes.EditValue = value.Minutes;
            }
        }

        private bool CustomOffsetEnabled
        {
            set
            {
                Days.IsEnabled = value;
                Hours.IsEnabled = value;
                Minutes.IsEnabled = value;
            }
        }

        public RelativeDateTimeRangeFilter()
        {
            InitializeComponent();
        }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// One handler serves all four radio buttons and tells them apart by the sender. Custom
        /// only enables the editors and keeps whatever values they already hold.
        /// </summary>
        private void PrevDayRadioButton_Click(object sender, RoutedEventArgs e)
        {
            var senderBtn = sender as RadioButton;
            if (senderBtn == null)
            {
                return;
            }
            if (senderBtn.Equals(PrevDayRadioButton))
            {
                Offset = ReportFilterHelper.Instance.PrevDay;
            }
            else if (senderBtn.Equals(PrevWeekRadioButton))
            {
                Offset = ReportFilterHelper.Instance.PrevWeek;
            }
            else if (senderBtn.Equals(PrevMonthRadioButton))
            {
                Offset = ReportFilterHelper.Instance.PrevMonth;
            }
            else // Custom
            {
                CustomOffsetEnabled = true;
            }
            RaisePropertyChanged("DateTimeRangeOffset");
        }
        #endregion Events
        #region Functions
        public bool ValidateFilterValues()
        {
            // The flag is true when the selection is acceptable: either a preset is chosen, or the
            // custom offset is above zero. For example, Custom with all editors at 0 gives false.
            bool invalid = CustomRadioButton.IsChecked == false || CustomOffset > TimeSpan.Zero;

            // The message is shown only when the method returns false. Hidden keeps its layout
            // space reserved while it is not shown.
            OffsetIsInvalidTextBlock.Visibility = invalid ? Visibility.Hidden : Visibility.Visible;

            return invalid;
        }
        #endregion Functions

        /// <summary>
        /// An edit in any of the three editors raises the same notification as a radio click.
        /// </summary>
        private void Offset_ValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            RaisePropertyChanged("DateTimeRangeOffset");
        }
    }
}
