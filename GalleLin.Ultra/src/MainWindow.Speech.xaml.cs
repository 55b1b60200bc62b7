/*
 * Handles settings and speech commands for the main window: it opens the application settings
 * document, starts or stops the speech command service to match the license and the user setting,
 * and shows recognized text in a bar item that a timer hides again. The recognition handler and
 * the timer callback share recognizedTextTimer and SpeechToTextBarItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;


namespace GalleLin.Ultra
{
    // Interaction logic for MainWindow.xaml
    public partial class MainWindow : ThemedWindow, IMainWindow
    {
        private async void ApplicationSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-null result ends the handler, so the settings content is built only when this
            // call yields null.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.ApplicationSettings) is not null) return;
            if (GetContent(OpenedWindowTypes.ApplicationSettings, e.Command) is not FrameworkElement content) return;

            var img = new BitmapImage();
            img.BeginInit();
            // UriSource is set between BeginInit and EndInit so the image loads from the packed
            // resource.
            img.UriSource = new Uri("pack://application:,,,/Images/settings-32.png");
            img.EndInit();

            await this.ShowLayoutDocument(content, OpenedWindowTypes.ApplicationSettings, img, null, true);

        }

        private void SpeechControllSettingsChanged(object sender, ExecutedRoutedEventArgs e)
        {
            // The returned task is not awaited, so this handler returns before recognition has
            // started.
            SpeechControllSettingsChanged();
        }

        private async Task SpeechControllSettingsChanged()
        {
            AppSettings settings = App.Current.serviceProvider.GetRequiredService<AppSettings>();

            bool isSpeechControllAvailable = globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.SpeechControl && x.IsEnabled);

            // If the feature is unlicensed or the setting is off, any running service is stopped
            // and dropped.
            if (!isSpeechControllAvailable || !settings.AllowSpeechControl)
            {
                if (speechService != null)
                {
                    speechService.StopRecognise();
                    speechService = null;
                }
            }

            // A new service is resolved only when none is held, so a repeated call with both
            // conditions true keeps the running one.
            if (isSpeechControllAvailable && settings.AllowSpeechControl && speechService == null)
            {
                speechService = App.Current.serviceProvider.GetRequiredService<ISpeechCommandService>();

                await speechService.StartRecognise();
            }
        }


        private void recognizedTextTimerCallBack(object? state)
        {
            // The timer calls back off the UI thread, so the element is changed through the
            // dispatcher.
            Dispatcher.Invoke(() => SpeechToTextBarItem.Visibility = Visibility.Collapsed);
        }

        private void SpeechRecognized_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A zero period makes the timer fire once, so each recognition restarts a 5 second
            // countdown and the bar hides 5 seconds after the last phrase.
            recognizedTextTimer.Change(TimeSpan.FromSeconds(5), TimeSpan.Zero);

            RecognizedText.Text = e.Parameter is string text ? text : string.Empty;
            
            SpeechToTextBarItem.Visibility = Visibility.Visible;
        }
    }
}
