/*
 * A content control that shows a centred, indeterminate progress bar and stays collapsed unless
 * IsBusy is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.Controls
{
    /// <summary>
    /// Busy overlay of a window: visible while IsBusy is set.
    /// </summary>
    public class BusyIndicator : ContentControl
    {
        /// <summary>
        /// The change callback maps true to Visible and false to Collapsed.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            nameof(IsBusy), typeof(bool), typeof(BusyIndicator),
            new PropertyMetadata(false, (d, e) => ((BusyIndicator)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        /// <summary>
        /// State defaults to "Off", and nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            nameof(State), typeof(string), typeof(BusyIndicator), new PropertyMetadata("Off"));

        public BusyIndicator()
        {
            // The callback runs only on a change, so the default false needs this explicit
            // collapse.
            Visibility = Visibility.Collapsed;
            Content = new ProgressBar() { IsIndeterminate = true, Width = 120, Height = 12 };
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public string State
        {
            get { return (string)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
    }
}
