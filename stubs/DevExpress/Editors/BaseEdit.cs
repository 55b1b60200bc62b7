// Stand-in for DevExpress.Xpf.Editors.BaseEdit, EditValueChangedEventArgs and EditValueChangedEventHandler:
// the base of the editors, holding the edited value (EditValue, two-way by default) and raising
// EditValueChanged. Each editor draws itself with a plain WPF control (Themes/Generic.xaml) named PART_Editor.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(RoutedEvent routedEvent, object oldValue, object newValue)
            : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public abstract class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BaseEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => (d as BaseEdit)?.OnEditValueChanged(e.OldValue, e.NewValue), null, false, UpdateSourceTrigger.PropertyChanged));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(BaseEdit), new PropertyMetadata(false));

        public static readonly DependencyProperty DisplayFormatStringProperty =
            DependencyProperty.Register(nameof(DisplayFormatString), typeof(string), typeof(BaseEdit),
                new PropertyMetadata(null, (d, e) => ((BaseEdit)d).OnFormatChanged()));

        public static readonly RoutedEvent EditValueChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(EditValueChanged), RoutingStrategy.Bubble, typeof(EditValueChangedEventHandler), typeof(BaseEdit));

        static BaseEdit()
        {
            // Tab goes straight to the inner control.
            IsTabStopProperty.OverrideMetadata(typeof(BaseEdit), new FrameworkPropertyMetadata(false));
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>A .NET format for the shown value: "0 days", "{0}", "d" and the like.</summary>
        public string DisplayFormatString
        {
            get => (string)GetValue(DisplayFormatStringProperty);
            set => SetValue(DisplayFormatStringProperty, value);
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add => AddHandler(EditValueChangedEvent, value);
            remove => RemoveHandler(EditValueChangedEvent, value);
        }

        protected UIElement Editor { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Editor = GetTemplateChild("PART_Editor") as UIElement;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Focus() on the editor puts the caret into its inner control.
            if (e.NewFocus == this && Editor != null)
            {
                Editor.Focus();
            }
        }

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
            RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, oldValue, newValue));
        }

        protected virtual void OnFormatChanged()
        {
        }
    }
}
