// Stand-in for DevExpress.Xpf.Editors.SpinEdit: a number editor. Value follows EditValue, stays within
// MinValue..MaxValue and steps by Increment with the up/down buttons, arrow keys or mouse wheel.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextEdit
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(SpinEdit),
                new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SpinEdit)d).OnValueChanged((decimal)e.NewValue)));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(decimal?), typeof(SpinEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(decimal?), typeof(SpinEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register(nameof(Increment), typeof(decimal), typeof(SpinEdit), new PropertyMetadata(1m));

        public static readonly DependencyProperty IsFloatValueProperty =
            DependencyProperty.Register(nameof(IsFloatValue), typeof(bool), typeof(SpinEdit), new PropertyMetadata(true));

        private bool syncing;

        static SpinEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinEdit), new FrameworkPropertyMetadata(typeof(SpinEdit)));
        }

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public decimal? MinValue
        {
            get => (decimal?)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public decimal? MaxValue
        {
            get => (decimal?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public decimal Increment
        {
            get => (decimal)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        /// <summary>False keeps the value a whole number.</summary>
        public bool IsFloatValue
        {
            get => (bool)GetValue(IsFloatValueProperty);
            set => SetValue(IsFloatValueProperty, value);
        }

        protected override Type ValueType => typeof(decimal);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Up") is ButtonBase up)
                up.Click += (s, e) => Spin(1);
            if (GetTemplateChild("PART_Down") is ButtonBase down)
                down.Click += (s, e) => Spin(-1);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Spin(e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (IsKeyboardFocusWithin)
            {
                Spin(Math.Sign(e.Delta));
                e.Handled = true;
            }
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing && newValue is IConvertible convertible)
            {
                try
                {
                    syncing = true;
                    SetCurrentValue(ValueProperty, convertible.ToDecimal(System.Globalization.CultureInfo.CurrentCulture));
                }
                catch (FormatException)
                {
                }
                finally
                {
                    syncing = false;
                }
            }
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnValueChanged(decimal value)
        {
            if (syncing)
                return;
            syncing = true;
            SetCurrentValue(EditValueProperty, ToEditValueType(value));
            syncing = false;
        }

        protected override bool TryParseText(string text, out object value)
        {
            if (!base.TryParseText(text, out value) || value == null)
                return false;
            value = ToEditValueType(Limit((decimal)value));
            return true;
        }

        /// <summary>EditValue keeps the type it was given (an int stays an int).</summary>
        private object ToEditValueType(decimal value)
        {
            return EditValue is IConvertible && EditValue is not string ? Convert.ChangeType(value, EditValue.GetType()) : value;
        }

        private void Spin(int direction)
        {
            if (IsReadOnly || !IsEnabled)
                return;
            SetCurrentValue(ValueProperty, Limit(Value + direction * Increment));
        }

        private decimal Limit(decimal value)
        {
            if (!IsFloatValue)
                value = Math.Round(value);
            if (MinValue.HasValue && value < MinValue.Value)
                value = MinValue.Value;
            if (MaxValue.HasValue && value > MaxValue.Value)
                value = MaxValue.Value;
            return value;
        }
    }
}
