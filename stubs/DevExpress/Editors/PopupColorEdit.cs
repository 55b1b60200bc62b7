// Stand-in for DevExpress.Xpf.Editors.PopupColorEdit: picks a colour from a drop-down of the named WPF
// colours. Color and EditValue hold it; ColorChanged is raised when it changes.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Editors
{
    public class PopupColorEdit : BaseEdit
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(nameof(Color), typeof(Color), typeof(PopupColorEdit),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PopupColorEdit)d).OnColorChanged((Color)e.NewValue)));

        public static readonly RoutedEvent ColorChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ColorChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopupColorEdit));

        private bool syncing;

        static PopupColorEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupColorEdit), new FrameworkPropertyMetadata(typeof(PopupColorEdit)));
        }

        /// <summary>The named colours offered in the drop-down.</summary>
        public static IList<Color> StandardColors { get; } =
            typeof(Colors).GetProperties().Select(p => (Color)p.GetValue(null)).Distinct().ToList();

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public event RoutedEventHandler ColorChanged
        {
            add => AddHandler(ColorChangedEvent, value);
            remove => RemoveHandler(ColorChangedEvent, value);
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing && newValue is Color color)
            {
                syncing = true;
                SetCurrentValue(ColorProperty, color);
                syncing = false;
            }
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnColorChanged(Color color)
        {
            if (!syncing)
            {
                syncing = true;
                SetCurrentValue(EditValueProperty, color);
                syncing = false;
            }
            RaiseEvent(new RoutedEventArgs(ColorChangedEvent, this));
        }
    }
}
