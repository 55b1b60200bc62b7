/*
 * Report filter for scheduled tasks: a multi-select list of task types, a single-choice schedule
 * type list headed by an <All> entry, and a three-state enabled check box. The parameterless
 * constructor fills the lists and sets each criterion to unfiltered. The other constructor runs it
 * first, then restores saved criteria onto those lists. The getters read the controls directly,
 * and each control's change handler raises PropertyChanged with a criterion name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Scheduled tasks by task type, schedule type and state. No task type, "&lt;All&gt;" and the
    /// undetermined check box each leave that criterion unfiltered.
    /// </summary>
    public partial class SchedulerFilter : UserControl, IReportFilter, INotifyPropertyChanged, ISchedulerFilter
    {
        public SchedulerFilter()
        {
            InitializeComponent();

            // Unknown is left out of the choices. Keys are the enum values and values are their
            // descriptions, so the list items are KeyValuePair<ScheduleTaskType, string>, which
            // the ScheduleTaskType getter and the second constructor's cast rely on.
            TaskTypesList.ItemsSource = Enum.GetValues<ScheduleTaskType>().Where(x => x != Common.ScheduleTaskType.Unknown).ToDictionary(x => x, x => x.GetDescriptionAttribute());
            // A list, not a dictionary: the "<All>" entry's key is null.
            var scheduleTypes = new List<KeyValuePair<ScheduleType?, string>> { new KeyValuePair<ScheduleType?, string>(null, "<All>") };
            foreach (ScheduleType item in Enum.GetValues<ScheduleType>())
            {
                scheduleTypes.Add(new KeyValuePair<ScheduleType?, string>(item, item.GetDescriptionAttribute()));
            }
            ScheduleTypesList.ItemsSource = scheduleTypes;
            // Index 0 is the <All> entry.
            ScheduleTypesList.SelectedIndex = 0;
            EnabledCheckBox.IsChecked = null;
        }

        public SchedulerFilter(ScheduleTaskType[] scheduleTaskTypes, ScheduleType? scheduleType, bool? enabled) : this()
        {
            // A null scheduleTaskTypes selects nothing, because the null-conditional Contains
            // yields null, which is not true.
            foreach (var item in ((Dictionary<ScheduleTaskType, string>)TaskTypesList.ItemsSource).Where(x => scheduleTaskTypes?.Contains(x.Key) == true))
            {
                TaskTypesList.SelectedItems.Add(item);
            }
            // FindIndex gives -1 when no entry matches, and Math.Max turns that into 0, the <All>
            // entry; a null scheduleType matches <All> directly at index 0.
            ScheduleTypesList.SelectedIndex = Math.Max(0, ((List<KeyValuePair<ScheduleType?, string>>)ScheduleTypesList.ItemsSource).FindIndex(x => x.Key == scheduleType));
            EnabledCheckBox.IsChecked = enabled;
        }

        public ScheduleTaskType[] ScheduleTaskType => TaskTypesList.SelectedItems.OfType<KeyValuePair<ScheduleTaskType, string>>().Select(x => x.Key).ToArray();

        public ScheduleType? ScheduleType => ScheduleTypesList.SelectedItem is KeyValuePair<ScheduleType?, string> item ? item.Key : null;

        public bool? Enabled => EnabledCheckBox.IsChecked;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool ValidateFilterValues()
        {
            return true;
        }

        private void TaskTypesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaisePropertyChanged("ScheduleTaskTypes");
        }

        private void ScheduleTypesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ScheduleType));
        }

        private void EnabledCheckBox_Click(object sender, RoutedEventArgs e)
        {
            RaisePropertyChanged("ScheduleEnabled");
        }
    }
}
