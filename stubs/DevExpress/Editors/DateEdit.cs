// Stand-in for DevExpress.Xpf.Editors.DateEdit: a date/time editor. EditValue is a DateTime (or null) shown
// with Mask as a .NET date format ("d" when none); typed text is read back, a time-only mask changing only
// the time of day, and kept at or below MaxValue.
using System;
using System.Globalization;
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    public class DateEdit : TextEdit
    {
        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register(nameof(DateTime), typeof(DateTime), typeof(DateEdit),
                new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateEdit)d).OnDateTimeChanged((DateTime)e.NewValue)));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(DateTime?), typeof(DateEdit), new PropertyMetadata(null));

        private bool syncing;

        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set => SetValue(DateTimeProperty, value);
        }

        public DateTime? MaxValue
        {
            get => (DateTime?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        private string DateFormat => DisplayFormatString ?? Mask ?? "d";

        protected override string FormatEditValue(object value)
        {
            return Format(value, DateFormat);
        }

        protected override bool TryParseText(string text, out object value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            if (!DateTime.TryParseExact(text, DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date)
                && !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return false;
            if ((DateFormat == "t" || DateFormat == "T") && EditValue is DateTime old)
                date = old.Date + date.TimeOfDay;
            if (MaxValue.HasValue && date > MaxValue.Value)
                date = MaxValue.Value;
            value = date;
            return true;
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing)
            {
                syncing = true;
                SetCurrentValue(DateTimeProperty, newValue is DateTime date ? date : DateTime.MinValue);
                syncing = false;
            }
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnDateTimeChanged(DateTime value)
        {
            if (syncing)
                return;
            syncing = true;
            SetCurrentValue(EditValueProperty, value);
            syncing = false;
        }
    }
}
