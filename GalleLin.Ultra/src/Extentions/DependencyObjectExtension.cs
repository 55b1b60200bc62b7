/*
 * Finds a descendant by its Name through a depth-first search of the visual tree, returning the
 * first match or null.
 */
using System.Windows;
using System.Windows.Media;

namespace GalleLin.Ultra.Extentions
{
    public static class DependencyObjectExtension
    {
        public static T FindChild<T>(this DependencyObject that, string elementName) where T : FrameworkElement
        {
            var total = VisualTreeHelper.GetChildrenCount(that);
            for (var i = 0; i < total; i++)
            {
                // Only FrameworkElement children are checked and descended into; any other visual
                // ends that branch of the search.
                var element = VisualTreeHelper.GetChild(that, i) as FrameworkElement;
                if (element != null)
                {
                    if (elementName == element.Name)
                    {
                        // The cast throws InvalidCastException when the element with that name is
                        // not a T.
                        return (T)element;
                    }
                    element = element.FindChild<T>(elementName);
                }

                if (element != null)
                {
                    return (T)element;
                }
            }

            return null;
        }
    }
}
