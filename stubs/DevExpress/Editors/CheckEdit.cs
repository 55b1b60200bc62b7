// Stand-in for DevExpress.Xpf.Editors.CheckEdit: a check box editor. IsChecked and EditValue hold the state;
// Checked and Unchecked come from the inner check box.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : BaseEdit
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(CheckEdit),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((CheckEdit)d).OnIsCheckedChanged((bool?)e.NewValue)));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(CheckEdit), new PropertyMetadata(null));

        public static readonly RoutedEvent CheckedEvent = ToggleButton.CheckedEvent.AddOwner(typeof(CheckEdit));

        public static readonly RoutedEvent UncheckedEvent = ToggleButton.UncheckedEvent.AddOwner(typeof(CheckEdit));

        private bool syncing;

        static CheckEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckEdit), new FrameworkPropertyMetadata(typeof(CheckEdit)));
        }

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public event RoutedEventHandler Checked
        {
            add => AddHandler(CheckedEvent, value);
            remove => RemoveHandler(CheckedEvent, value);
        }

        public event RoutedEventHandler Unchecked
        {
            add => AddHandler(UncheckedEvent, value);
            remove => RemoveHandler(UncheckedEvent, value);
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing)
            {
                syncing = true;
                SetCurrentValue(IsCheckedProperty, newValue as bool?);
                syncing = false;
            }
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnIsCheckedChanged(bool? value)
        {
            if (syncing)
                return;
            syncing = true;
            SetCurrentValue(EditValueProperty, value);
            syncing = false;
        }
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>true to false and back; the check box of a read-only CheckEdit takes no clicks.</summary>
    internal sealed class InverseBooleanConverter : System.Windows.Data.IValueConverter
    {
        public static readonly InverseBooleanConverter Instance = new InverseBooleanConverter();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(value is true);

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => !(value is true);
    }
}
