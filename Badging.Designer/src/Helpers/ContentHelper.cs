using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Badging.DataProvider.Common.Dialogs;

namespace Badging.Designer.Helpers
{
    /// <summary>
    /// Side operations of the designer; the shared ones are in Badging.Common.Helpers.ContentHelper.
    /// </summary>
    public static class ContentHelper
    {
        /// <summary>
        /// Loads a saved side for editing: image links are pointed at the badge's work folder,
        /// images without a picture show the design placeholder, and the side takes the badge's
        /// card size. Returns null, after showing the error, when the file does not hold a side.
        /// </summary>
        public static Border LoadSideFromFile(string fileName)
        {
            try
            {
                string template = Global.Static.CommonHelper.FileLinkPrepare(File.ReadAllText(fileName));
                var control = XamlReader.Parse(template) as ContentControl;
                Badging.Common.Helpers.ContentHelper.ModifyImageControl(control, true);
                return Badging.Common.Helpers.ContentHelper.PrepareControl(control, Global.Static.ProjectProperties.CardSize);
            }
            catch (Exception ex)
            {
                new ErrorDialog(ex, "Loading side").ShowDialog();
                return null;
            }
        }

        /// <summary>
        /// Places the element on the side's canvas at x, y (canvas coordinates).
        /// </summary>
        public static void AddElementToSide(FrameworkElement element, Border rootBorder, double x, double y)
        {
            var canvas = (rootBorder.Child as ContentControl).Content as Canvas;
            Canvas.SetLeft(element, x);
            Canvas.SetTop(element, y);
            canvas.Children.Add(element);
        }

        /// <summary>
        /// True when the element lies inside root at any depth; root is not its own child.
        /// </summary>
        public static bool IsChildren(Canvas root, FrameworkElement element)
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent == root)
                    return true;
            }
            return false;
        }
    }
}
