/*
 * Edits and previews one alarm sound that is bound as the control's DataContext. When the
 * DataContext changes, playback stops and, once the dispatcher is idle, the control is enabled
 * with the name box and custom-sound button switched on only for positive IDs. The play button
 * toggles a media element, taking the file from Description when that path exists and otherwise
 * from a sound-file service. Picking a custom file plays it for one second, and the MediaFailed
 * handler's FailedPlay flag decides whether Description keeps the new path or is cleared. Save and
 * Cancel only stop playback, while Validate pushes the name box into its binding source and
 * reports binding errors.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using AlarmEventDefinition = GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

namespace GalleLin.Ultra.UI.SystemAdministration;

public partial class AlarmSounds : UserControl, IValidateForm, IUIType, ICancelForm, ISaveForm
{
    public UIInterface UIType => UIInterface.DigitalAlarm;

    /// <summary>
    /// Tracks whether the media element is playing; the start, stop, end and failure paths all
    /// update it, and the play button reads it to choose between stopping and starting.
    /// </summary>
    public static readonly DependencyProperty IsPlayNowProperty =
        DependencyProperty.Register(nameof(IsPlayNow),
            typeof(bool),
            typeof(AlarmSounds));

    public bool IsPlayNow
    {
        get => (bool)GetValue(IsPlayNowProperty);
        set => SetValue(IsPlayNowProperty, value);
    }

    /// <summary>
    /// Reset before a trial play of a custom file, set by MediaFailed, and read after the
    /// one-second wait.
    /// </summary>
    public bool FailedPlay { get; private set; } = false;

    public AlarmSounds()
    {
        InitializeComponent();
    }

    private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Stops the previous sound so it does not keep playing once another sound is bound.
        if (IsPlayNow)
        {
            PlaySoundElement.Stop();
            IsPlayNow = false;
        }

        if (e.NewValue is AlarmEventDefinition.AlarmSound alarmSound)
        {
            // Runs at ContextIdle, after pending higher-priority dispatcher work, and uses the
            // captured sound rather than the DataContext at run time.
            Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    // An ID of 0 or below, e.g. 0, locks the name and custom file but still allows
                    // playback; the else-if covers all other IDs.
                    if (alarmSound.ID < 1)
                    {
                        IsEnabled = true;
                        SoundNameBox.IsEnabled = false;
                        SetCustomSoundButton.IsEnabled = false;
                        PlaySoundButton.IsEnabled = true;
                    }
                    else if (alarmSound.ID > 0)
                    {
                        IsEnabled = true;
                        SoundNameBox.IsEnabled = true;
                        SetCustomSoundButton.IsEnabled = true;
                        PlaySoundButton.IsEnabled = true;
                    }
                })
                , System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }

    private void PlaySoundButton_Click(object sender, RoutedEventArgs e)
    {
        if (IsPlayNow)
        {
            // A click while playing acts as stop and rewinds to zero, so the next play starts from
            // the beginning.
            IsPlayNow = false;
            PlaySoundElement.Stop();
            PlaySoundElement.Position = TimeSpan.Zero;
            return;
        }

        if (DataContext is not AlarmEventDefinition.AlarmSound alarmSound)
        {
            return;
        }

        // A Description that names an existing file is played directly; otherwise the ID is
        // resolved through the service under the application base directory and alarm sound
        // folder.
        if (System.IO.File.Exists(alarmSound.Description))
        {
            PlaySoundElement.Source = new Uri(alarmSound.Description, UriKind.Absolute);
        }
        else
        {
            var soundFileOperation = ((App)Application.Current).serviceProvider.GetService<ISoundFileOperation>()!;
            PlaySoundElement.Source = soundFileOperation!.GetAlarmSoundUrl(alarmSound.ID, AppDomain.CurrentDomain.BaseDirectory, ((App)Application.Current).AlarmSoundFolder);
        }

        // The catch handles exceptions thrown by Play itself; failures reported later arrive
        // through PlaySoundElement_MediaFailed.
        try
        {
            PlaySoundElement.Play();
            IsPlayNow = true;
        }
        catch (Exception ex)
        {
            var win = Window.GetWindow(this);
            DevExpress.Xpf.Core.ThemedMessageBox.Show(win.Title, $"Media element failed play sound file.{Environment.NewLine}{ex.Message}", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner=win, ShowActivated=true, AllowTextSelection=true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            return;
        }
    }

    private async void SetCustomSoundButton_Click(object sender, RoutedEventArgs e)
    {
        OpenFileDialog dlg = new OpenFileDialog();
        dlg.DefaultExt = ".mp3"; // Default file extension
        dlg.Filter = "MP3, WAV file (*.mp3;*.wav)|*.mp3;*.wav|All files (*.*)|*.*"; // Filter files by extension

        // Show open file dialog box
        if (dlg.ShowDialog() == true)
        {
            // Try to play sound
            FailedPlay = false;
            PlaySoundElement.Source = new Uri(dlg.FileName, UriKind.Absolute);
            // Set before Play so a failure during the wait can clear it.
            IsPlayNow = true;
            PlaySoundElement.Play();

            // Wait 1 second
            await Task.Delay(1000);
            // Cleared after the wait whether or not the file played; the DataContext is cast
            // directly and is expected to be an AlarmSound.
            IsPlayNow = false;
            if (!FailedPlay)
            {
                // Sound play is OK
                PlaySoundElement.Stop();                                    // Stop
                ((AlarmEventDefinition.AlarmSound)DataContext).Description = dlg.FileName;   // Store new path to description variable
            }
            else
            {
                ((AlarmEventDefinition.AlarmSound)DataContext).Description = string.Empty;
            }
        }
    }

    private void PlaySoundElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
    {
        // Set before the message box so the trial play in SetCustomSoundButton_Click sees the
        // failure.
        FailedPlay = true;
        // Set play status
        if (e.OriginalSource == PlaySoundElement)
        {
            // Play state is cleared only when the failure comes from this control's own media
            // element.
            IsPlayNow = false;
        }
       
        // Show error message
        var win = Window.GetWindow(this);
        DevExpress.Xpf.Core.ThemedMessageBox.Show(win.Title??"", $"Media element failed play sound file.{Environment.NewLine}{e.ErrorException?.Message}", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = win, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
    }

    private void PlaySoundElement_MediaEnded(object sender, RoutedEventArgs e)
    {
        // Natural end of playback resets the toggle so the next click starts rather than stops.
        IsPlayNow = false;
    }

    #region Interface ISaveForm Method
    public void Save()
    {
        // Saving writes nothing here; it only stops any preview.
        if (IsPlayNow)
        {
            PlaySoundElement.Stop();
            IsPlayNow = false;
        }
    }
    #endregion Interface ISaveForm Method

    #region Interface ICancelForm Method
    public void Cancel()
    {
        if (IsPlayNow)
        {
            PlaySoundElement.Stop();
            IsPlayNow = false;
        }
    }
    #endregion Interface ICancelForm Method

    #region Interface IValidateForm Method
    public bool Validate()
    {
        bool result = true;

        var bindingExpression = SoundNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
        // Forces the text into the bound sound now so its validation rules run and HasError
        // reflects them.
        bindingExpression.UpdateSource();
        if (bindingExpression.HasError)
        {
            result = false;
        }
        return result;
    }
    #endregion Interface IValidateForm Method
}
