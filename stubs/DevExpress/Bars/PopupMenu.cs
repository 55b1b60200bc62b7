// Stand-in for DevExpress.Xpf.Bars.PopupMenu, CommonBarItemCollection and RemoveAction: a context menu of bar
// items. Items holds the items put in by code; ItemLinksSource instead makes one item per data object from
// ItemTemplate. A click on an item closes the menu.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Bars
{
    public class CommonBarItemCollection : ObservableCollection<IBarItem>
    {
    }

    public class PopupMenu : ContextMenu
    {
        public static readonly DependencyProperty ItemLinksSourceProperty =
            DependencyProperty.Register(nameof(ItemLinksSource), typeof(IEnumerable), typeof(PopupMenu),
                new PropertyMetadata(null, (d, e) => ((PopupMenu)d).ItemsSource = (IEnumerable)e.NewValue ?? ((PopupMenu)d).Items));

        public PopupMenu()
        {
            ItemsSource = Items;
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => IsOpen = false));
        }

        public new CommonBarItemCollection Items { get; } = new CommonBarItemCollection();

        public IEnumerable ItemLinksSource
        {
            get => (IEnumerable)GetValue(ItemLinksSourceProperty);
            set => SetValue(ItemLinksSourceProperty, value);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        protected override DependencyObject GetContainerForItemOverride() => new ContentPresenter();
    }

    /// <summary>Removes the element of this name from a toolbar it is applied to.</summary>
    public class RemoveAction
    {
        public string ElementName { get; set; }
    }
}
