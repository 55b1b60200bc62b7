// Stand-in for DevExpress.Xpf.Bars.IBarItem, BarItem, BarButtonItem, BarCheckItem, BarSplitButtonItem,
// BarItemLinkSeparator, RibbonItemStyles, BarItemLink and BarItemLinkInfo: the ribbon and menu commands.
// Each item is a WPF button (ButtonBase) that runs its Command; Glyph and LargeGlyph are its small and large
// images. A check item toggles IsChecked; items with the same GroupIndex (above 0) form a group where only the
// clicked one stays checked. A link (CreateLink) shows the same item once more, on the quick access toolbar.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public interface IBarItem
    {
    }

    public enum RibbonItemStyles
    {
        Default,
        SmallWithText,
    }

    public abstract class BarItem : ButtonBase, IBarItem
    {
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty LargeGlyphProperty =
            DependencyProperty.Register(nameof(LargeGlyph), typeof(ImageSource), typeof(BarItem), new PropertyMetadata(null));

        public static readonly DependencyProperty RibbonStyleProperty =
            DependencyProperty.Register(nameof(RibbonStyle), typeof(RibbonItemStyles), typeof(BarItem), new PropertyMetadata(RibbonItemStyles.Default));

        public static readonly DependencyProperty KeyTipProperty =
            DependencyProperty.Register(nameof(KeyTip), typeof(string), typeof(BarItem), new PropertyMetadata(null));

        static BarItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarItem), new FrameworkPropertyMetadata(typeof(BarItem)));
        }

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public ImageSource LargeGlyph
        {
            get => (ImageSource)GetValue(LargeGlyphProperty);
            set => SetValue(LargeGlyphProperty, value);
        }

        /// <summary>SmallWithText shows the small image beside the text instead of the large one above it.</summary>
        public RibbonItemStyles RibbonStyle
        {
            get => (RibbonItemStyles)GetValue(RibbonStyleProperty);
            set => SetValue(RibbonStyleProperty, value);
        }

        public string KeyTip
        {
            get => (string)GetValue(KeyTipProperty);
            set => SetValue(KeyTipProperty, value);
        }

        public BarItemLink CreateLink()
        {
            return new BarItemLink(this);
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            ToggleButton.IsCheckedProperty.AddOwner(typeof(BarCheckItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty GroupIndexProperty =
            DependencyProperty.Register(nameof(GroupIndex), typeof(int), typeof(BarCheckItem), new PropertyMetadata(0));

        static BarCheckItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarCheckItem), new FrameworkPropertyMetadata(typeof(BarCheckItem)));
        }

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public int GroupIndex
        {
            get => (int)GetValue(GroupIndexProperty);
            set => SetValue(GroupIndexProperty, value);
        }

        protected override void OnClick()
        {
            if (GroupIndex > 0)
            {
                SetCurrentValue(IsCheckedProperty, true);
                // The other items of the group shown in the same window (or menu) are unchecked.
                DependencyObject root = this;
                while (VisualTreeHelper.GetParent(root) is DependencyObject parent)
                    root = parent;
                foreach (BarCheckItem other in DevExpress.Mvvm.UI.LayoutTreeHelper.GetVisualChildren(root).OfType<BarCheckItem>())
                {
                    if (other != this && other.GroupIndex == GroupIndex)
                        other.SetCurrentValue(IsCheckedProperty, false);
                }
            }
            else
            {
                SetCurrentValue(IsCheckedProperty, IsChecked != true);
            }
            base.OnClick();
        }
    }

    public class BarSplitButtonItem : BarItem
    {
        /// <summary>The menu shown under the button.</summary>
        public PopupMenu PopupControl { get; set; }

        /// <summary>True opens the menu on a click instead of running the command.</summary>
        public bool ActAsDropDown { get; set; }

        protected override void OnClick()
        {
            if (ActAsDropDown && PopupControl != null)
            {
                // The menu uses the button's resources (styles of its items) and finds the window's named
                // elements.
                if (!PopupControl.Resources.MergedDictionaries.Contains(Resources))
                    PopupControl.Resources.MergedDictionaries.Add(Resources);
                if (NameScope.GetNameScope(PopupControl) == null && Window.GetWindow(this) is Window window && NameScope.GetNameScope(window) is System.Windows.Markup.INameScope scope)
                    NameScope.SetNameScope(PopupControl, scope);
                PopupControl.PlacementTarget = this;
                PopupControl.Placement = PlacementMode.Bottom;
                PopupControl.IsOpen = true;
                return;
            }
            base.OnClick();
        }
    }

    public class BarItemLinkSeparator : Separator, IBarItem
    {
    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public class BarItemLinkInfo
    {
        public BarItemLinkInfo(BarItemLink link)
        {
            Item = link.Item;
        }

        public BarItem Item { get; }
    }
}
