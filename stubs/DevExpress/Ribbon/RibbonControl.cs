// Stand-in for DevExpress.Xpf.Ribbon.IRibbonItem, RibbonControl, RibbonPage, RibbonPageGroup,
// RibbonQuickAccessToolbarControl and RibbonQuickAccessToolbarShowMode: the ribbon is a tab control whose tabs
// (pages) hold groups of bar items, with a quick access toolbar showing the links in ToolbarItemLinks.
// IsMinimized hides the page content, leaving the tab headers.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    public interface IRibbonItem
    {
    }

    public enum RibbonQuickAccessToolbarShowMode
    {
        Default,
        ShowAbove,
        ShowBelow,
        Hide,
    }

    /// <summary>
    /// Unlike DevExpress's RibbonControl, which is not a TabControl and files its pages under page
    /// categories, this stub is a WPF TabControl whose tab items are the RibbonPages, so
    /// SelectedPage is just SelectedItem taken as a page.
    /// </summary>
    public class RibbonControl : TabControl
    {
        public static readonly DependencyProperty IsMinimizedProperty =
            DependencyProperty.Register(nameof(IsMinimized), typeof(bool), typeof(RibbonControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ToolbarShowModeProperty =
            DependencyProperty.Register(nameof(ToolbarShowMode), typeof(RibbonQuickAccessToolbarShowMode), typeof(RibbonControl),
                new PropertyMetadata(RibbonQuickAccessToolbarShowMode.Default));

        private readonly ObservableCollection<BarItemLinkInfo> toolbarItems = new ObservableCollection<BarItemLinkInfo>();

        static RibbonControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonControl), new FrameworkPropertyMetadata(typeof(RibbonControl)));
        }

        public RibbonControl()
        {
            ToolbarItemLinks.CollectionChanged += OnToolbarItemLinksChanged;
        }

        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public RibbonQuickAccessToolbarShowMode ToolbarShowMode
        {
            get => (RibbonQuickAccessToolbarShowMode)GetValue(ToolbarShowModeProperty);
            set => SetValue(ToolbarShowModeProperty, value);
        }

        public RibbonPage SelectedPage
        {
            get => SelectedItem as RibbonPage;
            set => SelectedItem = value;
        }

        /// <summary>The links shown on the quick access toolbar.</summary>
        public ObservableCollection<BarItemLink> ToolbarItemLinks { get; } = new ObservableCollection<BarItemLink>();

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_QuickAccessToolbar") is RibbonQuickAccessToolbarControl toolbar)
                toolbar.ItemsSource = toolbarItems;
        }

        private void OnToolbarItemLinksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            toolbarItems.Clear();
            foreach (BarItemLink link in ToolbarItemLinks.ToList())
                toolbarItems.Add(new BarItemLinkInfo(link));
        }
    }

    public class RibbonPage : TabItem, IRibbonItem
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(RibbonPage),
                new PropertyMetadata(null, (d, e) => ((RibbonPage)d).Header = e.NewValue));

        public RibbonPage()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            Content = new ItemsControl { ItemsSource = Groups, ItemsPanel = new ItemsPanelTemplate(panel) };
        }

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    public class RibbonPageGroup : HeaderedItemsControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(RibbonPageGroup),
                new PropertyMetadata(null, (d, e) => ((RibbonPageGroup)d).Header = e.NewValue));

        static RibbonPageGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonPageGroup), new FrameworkPropertyMetadata(typeof(RibbonPageGroup)));
        }

        public RibbonPageGroup()
        {
            ItemsSource = Items;
        }

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public new CommonBarItemCollection Items { get; } = new CommonBarItemCollection();
    }

    /// <summary>The quick access toolbar; its items are BarItemLinkInfos, each shown as a small button.</summary>
    public class RibbonQuickAccessToolbarControl : ItemsControl
    {
        static RibbonQuickAccessToolbarControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonQuickAccessToolbarControl), new FrameworkPropertyMetadata(typeof(RibbonQuickAccessToolbarControl)));
        }
    }
}
