/*
 * A WPF user control for editing a schedule. It exposes dependency properties that let a host hide
 * parts of the layout or change the block orientation. It fills four item lists from enum values
 * paired with their description text, and implements IValidateForm. Validate pushes each relevant
 * editor's value to its bound source and collects binding errors, picking the editors from the
 * one-time/recurring choice, the no-end-date box, the weekly option and the time panel's
 * visibility. When the data context becomes a ScheduledTask, a queued dispatcher call refreshes
 * the one-time editor from its source.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using DayOfWeek = GalleLin.Common.DayOfWeek;

namespace GalleLin.Ultra.Controls
{
    /// <summary>
    /// Interaction logic for SchedulerControl.xaml
    /// </summary>
    public partial class SchedulerControl : IValidateForm
    {
        /// <summary>
        /// Each visibility property below defaults to Visible, so its part shows unless the host
        /// sets it; the class itself only exposes them through the CLR wrappers.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty
            = DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(SchedulerControl), new PropertyMetadata(Visibility.Visible));

        public Visibility HeaderVisibility
        {
            get => (Visibility)GetValue(HeaderVisibilityProperty);
            set => SetValue(HeaderVisibilityProperty, value);
        }

        public static readonly DependencyProperty SchedulerTypeVisibilityProperty
            = DependencyProperty.Register("SchedulerTypeVisibility", typeof(Visibility), typeof(SchedulerControl), new PropertyMetadata(Visibility.Visible));

        public Visibility SchedulerTypeVisibility
        {
            get => (Visibility)GetValue(SchedulerTypeVisibilityProperty);
            set => SetValue(SchedulerTypeVisibilityProperty, value);
        }
        
        public static readonly DependencyProperty RecurrenceTypeVisibilityProperty
            = DependencyProperty.Register("RecurrenceTypeVisibility", typeof(Visibility), typeof(SchedulerControl), new PropertyMetadata(Visibility.Visible));

        public Visibility RecurrenceTypeVisibility
        {
            get => (Visibility)GetValue(RecurrenceTypeVisibilityProperty);
            set => SetValue(RecurrenceTypeVisibilityProperty, value);
        }
        
        public static readonly DependencyProperty TaskEnabledVisibilityProperty
            = DependencyProperty.Register("TaskEnabledVisibility", typeof(Visibility), typeof(SchedulerControl), new PropertyMetadata(Visibility.Visible));

        public Visibility TaskEnabledVisibility
        {
            get => (Visibility)GetValue(TaskEnabledVisibilityProperty);
            set => SetValue(TaskEnabledVisibilityProperty, value);
        }
        
        /// <summary>
        /// Defaults to Horizontal when the host sets nothing.
        /// </summary>
        public static readonly DependencyProperty BlockOrientationProperty
            = DependencyProperty.Register("BlockOrientation", typeof(Orientation), typeof(SchedulerControl), new PropertyMetadata(Orientation.Horizontal));

        public Orientation BlockOrientation
        {
            get => (Orientation)GetValue(BlockOrientationProperty);
            set => SetValue(BlockOrientationProperty, value);
        }

        public static readonly DependencyProperty DeleteOnSuccessFinishedVisibilityProperty
            = DependencyProperty.Register("DeleteOnSuccessFinishedVisibility", typeof(Visibility), typeof(SchedulerControl), new PropertyMetadata(Visibility.Visible));

        public Visibility DeleteOnSuccessFinishedVisibility
      {
            get => (Visibility)GetValue(DeleteOnSuccessFinishedVisibilityProperty);
            set => SetValue(DeleteOnSuccessFinishedVisibilityProperty, value);
        }

        
        /// <summary>
        /// These lists are built once in the constructor and the setters are private, so their
        /// contents depend only on the enum definitions.
        /// </summary>
        public ObservableCollection<UniversalItem<OccurType>> OccursTypeSource { get; private set; }
        public ObservableCollection<UniversalItem<RecurrenceOnDay>> DayNumberSource { get; private set; }
        public ObservableCollection<UniversalItem<DayOfWeek>> DayOfWeekSource { get; private set; }
        public ObservableCollection<UniversalItem<Month>> MonthsSource { get; private set; }

        public string GroupName { get; private set; }
        public string RecurrenceTypeGroupName { get; private set; }

        #region Constructor and XAML initialized functions
        public SchedulerControl()
        {
            // Each instance gets new random GUID strings, so two of these controls on one screen
            // do not share these names.
            GroupName = Guid.NewGuid().ToString();
            RecurrenceTypeGroupName = Guid.NewGuid().ToString();
            
            OccursTypeSource = new ObservableCollection<UniversalItem<OccurType>>();
            // Enum.GetValues returns the values sorted by their underlying number, so that is the
            // order in the list; each item pairs a value with its description text.
            foreach (OccurType val in Enum.GetValues(typeof(OccurType)))
            {
                OccursTypeSource.Add(new UniversalItem<OccurType>(val, AttributeHelper.GetDescriptionAttribute(val)));
            }
            
            DayNumberSource = new ObservableCollection<UniversalItem<RecurrenceOnDay>>();
            foreach (RecurrenceOnDay val in Enum.GetValues(typeof(RecurrenceOnDay)))
            {
                DayNumberSource.Add(new UniversalItem<RecurrenceOnDay>(val, AttributeHelper.GetDescriptionAttribute(val)));
            }
            
            DayOfWeekSource = new ObservableCollection<UniversalItem<DayOfWeek>>();
            foreach (DayOfWeek val in Enum.GetValues(typeof(DayOfWeek)))
            {
                DayOfWeekSource.Add(new UniversalItem<DayOfWeek>(val, AttributeHelper.GetDescriptionAttribute(val)));
            }
            
            MonthsSource = new ObservableCollection<UniversalItem<Month>>();
            foreach (Month val in Enum.GetValues(typeof(Month)))
            {
                MonthsSource.Add(new UniversalItem<Month>(val, AttributeHelper.GetDescriptionAttribute(val)));
            }
            
            // The lists and names are assigned before InitializeComponent. These properties raise
            // no change notification, so anything the XAML reads from them during loading must
            // find them already set.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// isValid only ever flips to false and never returns early, so every checked editor still
        /// pushes its value and reports its own error.
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;

            // IsChecked is a nullable bool; comparing with true sends both false and null to the
            // recurring branch.
            if (OneTimeScheduler.IsChecked == true)
            {
                var binding = OnceAtSchedule.GetBindingExpression(BaseEdit.EditValueProperty);
                // UpdateSource writes the editor's current value into the bound source and runs
                // the binding's validation, so HasError reflects that value.
                binding.UpdateSource();
                
                if (binding.HasError)
                {
                    isValid = false;
                }
            }
            else
            {
                var binding = StartDate.GetBindingExpression(BaseEdit.EditValueProperty);
                binding.UpdateSource();
                if (binding.HasError)
                {
                    isValid = false;
                }

                // Comparing with false means a null IsChecked skips the end-date check, just as a
                // checked box does.
                if (NoEndDate.IsChecked == false)
                {
                    binding = EndDate.GetBindingExpression(BaseEdit.EditValueProperty);
                    binding.UpdateSource();
                    if (binding.HasError)
                    {
                        isValid = false;
                    }
                }


                if (WeeklyRecurrenceType.IsChecked == true)
                {
                    // Every CheckBox in the grid is validated whether enabled or not, but a
                    // SpinEdit only when it is enabled; other element types are ignored.
                    foreach (UIElement element in RunAtDayOfWeekGrid.Children)
                    {
                        if (element is CheckBox)
                        {
                            binding = ((CheckBox)element).GetBindingExpression(CheckBox.IsCheckedProperty);
                            binding.UpdateSource();
                            if (binding.HasError)
                            {
                                isValid = false;
                            }
                        }
                        else if (element is SpinEdit && element.IsEnabled)
                        {
                            binding = ((SpinEdit)element).GetBindingExpression(BaseEdit.EditValueProperty);
                            binding.UpdateSource();
                            if (binding.HasError)
                            {
                                isValid = false;
                            }
                        }
                    }

                    // The interval editor is validated only when the weekly option is checked.
                    binding = this.EveryTimePeriodUpDown.GetBindingExpression(BaseEdit.EditValueProperty);
                    binding.UpdateSource();
                    if (binding.HasError)
                    {
                        isValid = false;
                    }
                }
                    

                // The time pickers are bound through DateTimeProperty rather than EditValue, so
                // that is the binding refreshed here; a collapsed or hidden panel skips both.
                if (this.StartEndTimePanel.Visibility == Visibility.Visible)
                {
                    binding = StartTimePicker.GetBindingExpression(DateEdit.DateTimeProperty);
                    binding.UpdateSource();
                    if (binding.HasError)
                    {
                        isValid = false;
                    }

                    binding = EndTimePicker.GetBindingExpression(DateEdit.DateTimeProperty);
                    binding.UpdateSource();
                    if (binding.HasError)
                    {
                        isValid = false;
                    }
                }
            }

            // True only when no examined binding reported an error; for a one-time schedule that
            // is just the single date editor.
            return isValid;
        }

        /// <summary>
        /// Only a ScheduledTask data context triggers the refresh; any other new value, including
        /// null, is ignored.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ScheduledTask)
            {
                // BeginInvoke queues the refresh rather than running it now, so it happens after
                // the current change finishes; UpdateTarget then reads the source value back into
                // the one-time editor.
                this.Dispatcher.BeginInvoke(() => this.OnceAtSchedule.GetBindingExpression(BaseEdit.EditValueProperty).UpdateTarget());
            }
        }
    }
}
