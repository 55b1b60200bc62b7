/*
 * Keeps a "please wait" window open while an update runs, checking the update service every 10
 * seconds whether the update for the given file has finished. When it has, the result is shown in
 * an UpgradeFinished dialog and this window closes. Closing this window by any route also closes
 * the application.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Windows;
using GalleLin.Ultra.Interfaces.ServerClient.Update;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Interaction logic for SystemUpgrade.xaml
    /// </summary>
    public partial class SystemUpgrade : ThemedWindow
    {
        private System.Threading.Timer timer;
        private string FileName;

        public SystemUpgrade(string FileName)
        {
            this.FileName = FileName;
            InitializeComponent();
            Title = "Millennium Ultra is upgrading now. Please wait.";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Close the application when the window is closed
            var app = (App)Application.Current;
            app.CloseApplication();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            timer = new System.Threading.Timer(TimerRaised);
            // Fires once after 10 seconds; TimerRaised re-arms it after each check, so checks
            // never overlap.
            timer.Change(10000, Timeout.Infinite);
        }

        private async void TimerRaised(object state)
        {
            var app = (App)Application.Current;

            var client = app.serviceProvider.GetService<IUpdate>();

            try
            {
                // The continuation runs off the UI thread, so window work must go through the
                // Dispatcher.
                var isFinished = await client.IsUpdateFinished(FileName).ConfigureAwait(false);

                if (isFinished)
                {
                    var result = await client.GetResult(FileName).ConfigureAwait(false);

                    _ = Dispatcher.BeginInvoke(() =>
                     {
                         Hide();

                         var dialog = new UpgradeFinished(result);

                         dialog.ShowDialog();

                         Close();
                     });

                    // Returning skips the re-arm below, which ends polling.
                    return;
                }
            }
            catch { }

            // A failed or unfinished check is retried after another 10 seconds.
            try
            {
                // Unload or Cancel may dispose the timer meanwhile, so that exception is ignored.
                timer?.Change(10000, Timeout.Infinite);
            }
            catch (ObjectDisposedException) { }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {          
            timer?.Dispose();
            timer = null;
        }

        private void CancelButton_Clicked(object sender, RoutedEventArgs e)
        {
            timer?.Dispose();
            timer = null;

            Close();
        }
    }
}
