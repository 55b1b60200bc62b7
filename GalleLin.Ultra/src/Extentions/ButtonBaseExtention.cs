/*
 * Declares attached properties that let code and XAML tag toolbar items with a help topic id and
 * buttons with a BindingRemoved flag, with extension methods to read and write each one.
 */
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.Extentions 
{
    public static class ButtonBaseExtention
    {
        public static readonly DependencyProperty HelpTopicIdProperty =
            DependencyProperty.RegisterAttached("HelpTopicId", typeof(string), typeof(BarItem), null);

        public static string GetHelpTopicId(this BarItem element)
        {
            // An unset or non-string value reads as an empty string, so callers never get null
            // back.
            return element.GetValue(HelpTopicIdProperty) as string ?? string.Empty;
        }

        public static void SetHelpTopicId(this BarItem element, string value)
        {
            element.SetValue(HelpTopicIdProperty, value);
        }


        /// <summary>
        /// Defaults to false, so a button that was never marked reads as false.
        /// </summary>
        public static readonly DependencyProperty BindingRemovedProperty = 
            DependencyProperty.RegisterAttached("BindingRemoved", typeof(bool), typeof(Button), new PropertyMetadata(false));

        public static bool BindingRemoved(this Button element)
        {
            return (bool)element.GetValue(BindingRemovedProperty);
        }

        public static void BindingRemoved(this Button element, bool value)
        {
            element.SetValue(BindingRemovedProperty, value);
        }
    }
}
