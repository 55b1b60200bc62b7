/*
 * Handles the two colour pickers on each hardware category row: when one changes, its colour is
 * copied to the background or foreground of every event in that category.
 */
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.ViewModels.Settings.EventColors;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Interaction logic for EventGridColorByHardware.xaml
    /// </summary>
    public partial class EventGridColorByHardware : UserControl
    {
        public EventGridColorByHardware()
        {
            InitializeComponent();
        }

        private void BackgrounsColor_SelectedColorChanged(object sender, RoutedEventArgs e)
        {
            // The picker's DataContext must be an EventCategoryGridColor; any other context is
            // ignored.
            if (((FrameworkElement)sender).DataContext is not EventCategoryGridColor model)
            {
                return;
            }

            foreach (var line in model.Events)
            {
                line.Color.Background = ((PopupColorEdit)sender).Color;
            }
        }

        private void ForegroundColor_SelectedColorChanged(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is not EventCategoryGridColor model)
            {
                return;
            }

            // Same loop as the background handler, but it sets only the foreground.
            foreach (var line in model.Events)
            {
                line.Color.Foreground = ((PopupColorEdit)sender).Color;
            }
        }
    }
}
