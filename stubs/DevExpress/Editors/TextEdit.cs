// Stand-in for DevExpress.Xpf.Editors.TextEdit, MaskType and ButtonEdit: a text box editor. Mask is taken as
// a .NET format of the value; with MaskType Numeric or an EditValueType the typed text is read as a number.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Only None and Numeric exist in this stub, while the DevExpress MaskType also has other kinds
    /// of mask, such as DateTime and RegEx.
    /// </summary>
    public enum MaskType
    {
        None,
        Numeric,
    }

    public class TextEdit : TextEditBase
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(TextEdit), new PropertyMetadata(null, (d, e) => ((TextEdit)d).OnFormatChanged()));

        public static readonly DependencyProperty MaskTypeProperty =
            DependencyProperty.Register(nameof(MaskType), typeof(MaskType), typeof(TextEdit), new PropertyMetadata(MaskType.None));

        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty =
            DependencyProperty.Register(nameof(MaskUseAsDisplayFormat), typeof(bool), typeof(TextEdit), new PropertyMetadata(false, (d, e) => ((TextEdit)d).OnFormatChanged()));

        public static readonly DependencyProperty NullTextProperty =
            DependencyProperty.Register(nameof(NullText), typeof(string), typeof(TextEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register(nameof(AcceptsReturn), typeof(bool), typeof(TextEdit), new PropertyMetadata(false));

        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(TextEdit), new PropertyMetadata(TextWrapping.NoWrap));

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(TextEdit), new PropertyMetadata(ScrollBarVisibility.Hidden));

        static TextEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEdit), new FrameworkPropertyMetadata(typeof(TextEdit)));
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public MaskType MaskType
        {
            get => (MaskType)GetValue(MaskTypeProperty);
            set => SetValue(MaskTypeProperty, value);
        }

        public bool MaskUseAsDisplayFormat
        {
            get => (bool)GetValue(MaskUseAsDisplayFormatProperty);
            set => SetValue(MaskUseAsDisplayFormatProperty, value);
        }

        /// <summary>Shown greyed while the text is empty.</summary>
        public string NullText
        {
            get => (string)GetValue(NullTextProperty);
            set => SetValue(NullTextProperty, value);
        }

        public bool AcceptsReturn
        {
            get => (bool)GetValue(AcceptsReturnProperty);
            set => SetValue(AcceptsReturnProperty, value);
        }

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty);
            set => SetValue(VerticalScrollBarVisibilityProperty, value);
        }

        /// <summary>The type EditValue takes when text is typed; null keeps the text.</summary>
        protected virtual Type ValueType => MaskType == MaskType.Numeric ? typeof(decimal) : null;

        protected override string FormatEditValue(object value)
        {
            return Format(value, DisplayFormatString ?? (MaskUseAsDisplayFormat ? Mask : null));
        }

        protected override bool TryParseText(string text, out object value)
        {
            Type type = ValueType;
            if (type == null)
                return base.TryParseText(text, out value);
            value = null;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            if (!TryParseNumber(text, out decimal number))
                return false;
            value = Convert.ChangeType(number, Nullable.GetUnderlyingType(type) ?? type);
            return true;
        }
    }

    public class ButtonEdit : TextEdit
    {
        public static readonly DependencyProperty AllowDefaultButtonProperty =
            DependencyProperty.Register(nameof(AllowDefaultButton), typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true));

        public static readonly DependencyProperty EditValueTypeProperty =
            DependencyProperty.Register(nameof(EditValueType), typeof(Type), typeof(ButtonEdit), new PropertyMetadata(null));

        /// <summary>The editor's button; the stand-in shows none.</summary>
        public bool AllowDefaultButton
        {
            get => (bool)GetValue(AllowDefaultButtonProperty);
            set => SetValue(AllowDefaultButtonProperty, value);
        }

        public Type EditValueType
        {
            get => (Type)GetValue(EditValueTypeProperty);
            set => SetValue(EditValueTypeProperty, value);
        }

        protected override Type ValueType => EditValueType ?? base.ValueType;
    }
}
