// Stand-in for DevExpress.Xpf.Core.Native.LayoutHelper: finds an element in a visual tree.
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The first element under treeRoot (itself included, depth first) that matches.</summary>
        public static FrameworkElement FindElement(FrameworkElement treeRoot, Predicate<FrameworkElement> predicate)
        {
            if (treeRoot == null)
                return null;
            if (predicate(treeRoot))
                return treeRoot;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(treeRoot); i++)
            {
                if (VisualTreeHelper.GetChild(treeRoot, i) is FrameworkElement child && FindElement(child, predicate) is FrameworkElement found)
                    return found;
            }
            return null;
        }
    }
}
