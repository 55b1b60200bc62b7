using System.Windows;
using System.Windows.Controls;

namespace Badging.Designer
{
    /// <summary>
    /// IsChangedFromCode is set on the outline tree just before the designer changes the tree's
    /// selection itself, so that the change can be told apart from a user's click.
    /// </summary>
    public static class TreeViewExtender
    {
        public static readonly DependencyProperty IsChangedFromCodeProperty =
            DependencyProperty.RegisterAttached("IsChangedFromCode", typeof(bool), typeof(TreeViewExtender), new PropertyMetadata(false));

        public static void SetIsChangedFromCode(TreeView treeView, bool value)
        {
            treeView.SetValue(IsChangedFromCodeProperty, value);
        }
    }

    /// <summary>
    /// Links an outline tree item to the tree it belongs to and to the side element it stands for.
    /// </summary>
    public static class TreeViewItemExtender
    {
        public static readonly DependencyProperty TreeViewProperty =
            DependencyProperty.RegisterAttached("TreeView", typeof(TreeView), typeof(TreeViewItemExtender), new PropertyMetadata(null));

        public static readonly DependencyProperty DocumentItemProperty =
            DependencyProperty.RegisterAttached("DocumentItem", typeof(FrameworkElement), typeof(TreeViewItemExtender), new PropertyMetadata(null));

        public static TreeView GetTreeView(TreeViewItem item)
        {
            return (TreeView)item.GetValue(TreeViewProperty);
        }

        public static void SetTreeView(TreeViewItem item, TreeView value)
        {
            item.SetValue(TreeViewProperty, value);
        }

        public static void SetDocumentItem(TreeViewItem item, FrameworkElement value)
        {
            item.SetValue(DocumentItemProperty, value);
        }
    }
}
