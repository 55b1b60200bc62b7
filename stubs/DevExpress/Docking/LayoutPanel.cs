// Stand-in for DevExpress.Xpf.Docking.BaseLayoutItem, ContentItem, LayoutPanel and DocumentPanel: a panel
// of a DockLayoutManager, shown as a tab whose header has CaptionImage, Caption and a close button.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Docking
{
    public abstract class BaseLayoutItem : TabItem
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(BaseLayoutItem),
                new PropertyMetadata(null, (d, e) => ((BaseLayoutItem)d).UpdateHeader()));

        public static readonly DependencyProperty CaptionImageProperty =
            DependencyProperty.Register(nameof(CaptionImage), typeof(ImageSource), typeof(BaseLayoutItem),
                new PropertyMetadata(null, (d, e) => ((BaseLayoutItem)d).UpdateHeader()));

        public static readonly DependencyProperty CaptionImageStyleProperty =
            DependencyProperty.Register(nameof(CaptionImageStyle), typeof(Style), typeof(BaseLayoutItem),
                new PropertyMetadata(null, (d, e) => ((BaseLayoutItem)d).UpdateHeader()));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register(nameof(ItemWidth), typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public ImageSource CaptionImage
        {
            get => (ImageSource)GetValue(CaptionImageProperty);
            set => SetValue(CaptionImageProperty, value);
        }

        /// <summary>The style of the caption image.</summary>
        public Style CaptionImageStyle
        {
            get => (Style)GetValue(CaptionImageStyleProperty);
            set => SetValue(CaptionImageStyleProperty, value);
        }

        /// <summary>The width wanted when docked at a side; tabs share the whole width, so the stand-in keeps it only.</summary>
        public GridLength ItemWidth
        {
            get => (GridLength)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        /// <summary>The panel is at the front (its tab selected, or its floating window active).</summary>
        public bool IsActive
        {
            get => FloatWindow?.IsActive ?? IsSelected;
            set
            {
                if (!value)
                    return;
                if (FloatWindow != null)
                    FloatWindow.Activate();
                else
                    IsSelected = true;
            }
        }

        public bool IsFloating => FloatWindow != null;

        /// <summary>The size of the panel's window when floated.</summary>
        public Size FloatSize { get; set; } = new Size(400, 300);

        internal Window FloatWindow { get; set; }

        private void UpdateHeader()
        {
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            if (CaptionImage != null)
                header.Children.Add(new Image { Source = CaptionImage, Style = CaptionImageStyle, Margin = new Thickness(0, 0, 4, 0) });
            header.Children.Add(new ContentPresenter { Content = Caption, VerticalAlignment = VerticalAlignment.Center });
            var close = new Button { Content = "\u00D7", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), ToolTip = "Close" };
            close.Click += (s, e) => (ItemsControl.ItemsControlFromItemContainer(this) as DockLayoutManager)?.DockController.Close(this);
            header.Children.Add(close);
            Header = header;
        }
    }

    public abstract class ContentItem : BaseLayoutItem
    {
    }

    public class LayoutPanel : ContentItem
    {
    }

    public class DocumentPanel : LayoutPanel
    {
    }
}
