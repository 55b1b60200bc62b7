/*
 * Turns a tab header red while bindings inside the tab report validation errors. Setting the
 * attached ActivateValidatioin flag on a TabItem adds or removes a Validation.Error handler. That
 * handler keeps a per-tab error count in a private attached property and sets or clears the tab's
 * Foreground from it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalleLin.Ultra.Extentions
{
    /// <summary>
    /// Attached to a tab item, shows its header in red while an editor inside the tab holds a
    /// validation error (the CCTV settings tabs set it).
    /// </summary>
    public static class TabItemValidation
    {
        public static readonly DependencyProperty ActivateValidatioinProperty =
            DependencyProperty.RegisterAttached("ActivateValidatioin", typeof(bool), typeof(TabItemValidation),
                new PropertyMetadata(false, ActivateValidatioinChanged));

        private static readonly DependencyProperty ErrorCountProperty =
            DependencyProperty.RegisterAttached("ErrorCount", typeof(int), typeof(TabItemValidation), new PropertyMetadata(0));

        public static bool GetActivateValidatioin(DependencyObject d)
        {
            return (bool)d.GetValue(ActivateValidatioinProperty);
        }

        public static void SetActivateValidatioin(DependencyObject d, bool value)
        {
            d.SetValue(ActivateValidatioinProperty, value);
        }

        /// <summary>
        /// On anything but a TabItem the flag does nothing, and only bindings with
        /// NotifyOnValidationError raise the events counted here.
        /// </summary>
        private static void ActivateValidatioinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TabItem tab) return;
            if ((bool)e.NewValue)
                Validation.AddErrorHandler(tab, OnValidationError);
            else
                Validation.RemoveErrorHandler(tab, OnValidationError);
        }

        private static void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            var tab = (TabItem)sender;
            // Each Added adds one and each Removed takes one away: two errors, then one cleared,
            // leaves 1 and the header red. The count is held at 0 if a removal arrives first.
            var count = (int)tab.GetValue(ErrorCountProperty) + (e.Action == ValidationErrorEventAction.Added ? 1 : -1);
            if (count < 0) count = 0;
            tab.SetValue(ErrorCountProperty, count);
            if (count > 0)
                tab.Foreground = Brushes.Red;
            else
                tab.ClearValue(Control.ForegroundProperty);
        }
    }
}
