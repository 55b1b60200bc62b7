/*
 * Grid row that collapses when IsHidden turns true and regains its earlier sizes when it turns
 * false. The property's change callback calls Toggle, which saves Height and MinHeight in private
 * fields before overriding them.
 */
namespace Badging.Common
{
    using System.Windows;
    using System.Windows.Controls;

    public class RowDefinitionExt : RowDefinition
    {
        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register("IsHidden", typeof(bool), typeof(RowDefinitionExt), new PropertyMetadata(false, Changed));

        private GridLength _Height;
        private double _MinHeight;

        public bool IsHidden
        {
            get => (bool)GetValue(IsHiddenProperty);
            set => SetValue(IsHiddenProperty, value);
        }

        public static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RowDefinitionExt).Toggle((bool)e.NewValue);
        }

        public void Toggle(bool isHidden)
        {
            if (isHidden)
            {
                // The else branch writes these saved sizes back when the row is shown again.
                _Height = Height;
                _MinHeight = MinHeight;

                MinHeight = 0;
                // An Auto height sizes the row to its content, so the row takes no space only when
                // its content takes none.
                Height = new GridLength(0, GridUnitType.Auto);
            }
            else
            {
                Height = _Height;
                MinHeight = _MinHeight;
            }
        }
    }
}
