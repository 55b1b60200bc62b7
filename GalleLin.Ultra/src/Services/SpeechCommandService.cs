/*
 * Builds a lookup of voice commands from the application's resource dictionaries, then, once
 * StartRecognise passes its checks, runs continuous local dictation on the default audio device.
 * The text the local engine produces for each phrase is not used; the phrase's captured audio is
 * sent as a wave stream to the ISpeechToText service instead. The returned text is normalised and
 * broadcast through the "SpeechRecognized" resource command, and on an exact key match the
 * matching CustomUICommand runs on the UI thread. StopRecognise and Dispose detach the handler and
 * release the engine, after which StartRecognise can create a new one.
 */
using Badging.Designer;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Collections;
using System.IO;
using System.Speech.Recognition;
using System.Windows;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services;
using Helpers = GalleLin.Common.Helpers;

public class SpeechCommandService : IDisposable, ISpeechCommandService
{
    /// <summary>
    /// Null until StartRecognise passes every check, and set back to null by StopRecognise, which
    /// uses null to tell that nothing is running.
    /// </summary>
    private SpeechRecognitionEngine recognizer;
    private bool isDisposed;
    private readonly IServiceProvider serviceProvider;
    private readonly GlobalData globalData;
    /// <summary>
    /// Returns the number of waveform-audio input devices from the Windows multimedia API;
    /// StartRecognise treats zero as no microphone.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "waveInGetNumDevs")]
    public static extern int waveInGetNumDevs();

    /// <summary>
    /// Keys are lowercased SpeechCommand texts, so lookups must also be lowercased; a later entry
    /// with the same text replaces an earlier one.
    /// </summary>
    private Dictionary<string, CustomUICommand> commands = new Dictionary<string, CustomUICommand>();
    public SpeechCommandService(IServiceProvider serviceProvider,GlobalData globalData)
    {
        // Reads Application.Current, so the service can only be built once the WPF application
        // exists. Top-level resources are scanned before merged dictionaries, so for duplicate
        // speech text a command in a merged dictionary wins.
        foreach (var kvp in Application.Current.Resources)
        {
            if (kvp is DictionaryEntry kvpEntry)
            {
                if (kvpEntry.Value is CustomUICommand command && !string.IsNullOrEmpty(command.SpeechCommand))
                {
                    commands[command.SpeechCommand.ToLower()] = command;
                }
            }
        }

        // Only one level of merging is read; dictionaries merged inside these are not scanned.
        foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
        {
            foreach (var kvp in dictionary)
            {
                if (kvp is DictionaryEntry kvpEntry)
                {
                    
                    if (kvpEntry.Value is CustomUICommand command)
                    {
                        if (!string.IsNullOrEmpty(command.SpeechCommand))
                        {
                            commands[command.SpeechCommand.ToLower()] = command;
                        }
                    }
                }
            }
        }
        this.serviceProvider = serviceProvider;
        this.globalData = globalData;
    }

    public IEnumerable<string> GetAvailableCommands()
    {
       // Phrases come back lowercased and sorted with the default string comparer, e.g. "Open
       // File" is listed as "open file".
       return commands.Keys.Order();
    }

    public async Task StartRecognise()
    {
        // Runs on the UI dispatcher because each check may show a message box owned by the main
        // window. Invoke returns the async lambda's Task, which is awaited, so the caller waits
        // for the whole setup, including the IsEnabled call.
        await Application.Current.Dispatcher.Invoke(async () =>
        {
            // Checks run in this order: company name, microphone, an installed English recognizer,
            // then service permission. Each failure shows a warning and returns, leaving
            // recognizer null so nothing starts.
            if("my company".Equals(globalData.Operator.CompanyName,StringComparison.OrdinalIgnoreCase))
            {

                ThemedMessageBox.Show("Speech recognition initialization", """
                    The company "My Company" is not allowed to use the speech to text service
                    Go to  Setting->Product Registration and change the company short name and restart application
                    """, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                    {
                        Owner = Application.Current.MainWindow,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return;
            }
            if (waveInGetNumDevs() == 0)
            {
                ThemedMessageBox.Show("Speech recognition initialization", "No one active microphone found", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                    {
                        Owner = Application.Current.MainWindow,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                    return;
            }
            // Find the first installed recognizer that supports en-US
            var recInfo = SpeechRecognitionEngine.InstalledRecognizers().Where(x=> x.Culture.EnglishName.Contains("English",StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault(x => x.Culture.Name.Equals("en-US") );
            // If no en-US engine is installed, the first engine whose culture's English name
            // contains "English" is taken, e.g. en-GB.
            if(recInfo == null)
            {
                recInfo= SpeechRecognitionEngine.InstalledRecognizers().Where(x => x.Culture.EnglishName.Contains("English", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            }
            if(recInfo == null)
            {
                ThemedMessageBox.Show("Speech recognition initialization", "No one speech recognition language insalled", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                {
                    Owner = Application.Current.MainWindow,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }
            // Permission is checked before the engine is created, so a refused user never opens
            // the audio device.
            var speechToText = serviceProvider.GetRequiredService<ISpeechToText>();
            var isEnabled = await speechToText.IsEnabled();
            if (!isEnabled)
            {
                ThemedMessageBox.Show("Speech recognition initialization", """
                    You are not allowed to use speech to text service
                    Please see your administrator to remove this limit.
                    """, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                {
                    Owner = Application.Current.MainWindow,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }

            // Create the recognizer
            recognizer = new SpeechRecognitionEngine(recInfo);

            // Create and load a grammar.
            recognizer.LoadGrammar(new DictationGrammar());

            // Add a handler for the speech recognized event.
            recognizer.SpeechRecognized += Recognizer_SpeechRecognized;

            // Configure the audio input. 
            recognizer.SetInputToDefaultAudioDevice();

            // Start asynchronous, continuous speech recognition.
            recognizer.RecognizeAsync(RecognizeMode.Multiple);
        });
    }

    /// <summary>
    /// Raised for each phrase the dictation grammar detects. Being async void, it returns control
    /// to the engine at the first await, so the engine is not held while the service call runs.
    /// </summary>
    private async void Recognizer_SpeechRecognized(object? sender, SpeechRecognizedEventArgs e)
    {
        var speechToText = serviceProvider.GetRequiredService<ISpeechToText>();
        SpeechToTextResponse? response = null;
        try
        {
            using var stream = new MemoryStream();
            e.Result.Audio.WriteToWaveStream(stream);
            var b = stream.ToArray();
            // Duration is truncated to whole seconds, so a 2.8 s clip is sent as 2 and any clip
            // under one second as 0. The format values describe the wave bytes in b.
            response = await speechToText.Recognize((int)e.Result.Audio.Duration.TotalSeconds, b, e.Result.Audio.Format.SamplesPerSecond, e.Result.Audio.Format.BitsPerSample, e.Result.Audio.Format.ChannelCount);
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed; response stays null and the phrase is dropped
            // without telling the user.
            serviceProvider.GetRequiredService<ILoggerAdapter<SpeechCommandService>>().LogError(ex, Helpers.GetFullName(this));
        }
        if(response == null)
        {
            return;
        }
        // For a failed response, the service's Text is shown to the user as the warning message.
        if (!response.IsSuccess)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ThemedMessageBox.Show("Speech recognition initialization", response.Text, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                {
                    Owner = Application.Current.MainWindow,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            });
            return;
        }
        // Normalises the text to match dictionary keys, so "Save File." becomes "save file". Only
        // one trailing period is removed; any other punctuation or extra spaces prevent a match.
        var recognizerResult= response.Text.ToLower();
        if (recognizerResult.EndsWith('.'))
        {
            recognizerResult = recognizerResult.Substring(0, recognizerResult.Length - 1);
        }
        // Every successful phrase goes to this resource command, matched or not, and before any
        // voice command runs. The cast yields null if the resource is not an ICommand, and the
        // call is then skipped.
        var notifyCommand = Application.Current.Resources["SpeechRecognized"] as ICommand;
        Application.Current.Dispatcher.Invoke(() =>{ notifyCommand?.Execute(recognizerResult); });
        
        // Only an exact key match runs a command, on the UI thread, with the main window as its
        // target.
        if (commands.ContainsKey(recognizerResult))
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                commands[recognizerResult].Execute(null, Application.Current.MainWindow);
            });
        }
    }

    public void StopRecognise()
    {
        if (recognizer == null)
        {
            return;
        }

        // The handler is detached before disposal so that no further events reach this instance.
        recognizer.SpeechRecognized -= Recognizer_SpeechRecognized;
        recognizer.Dispose();
        recognizer = null;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// When called from the finalizer (disposing false), the engine is left alone, because managed
    /// objects may already have been finalized. isDisposed is set in either case, so later calls do
    /// nothing.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                StopRecognise();
            }

        }
        isDisposed = true;
    }

    /// <summary>
    /// Because of the false argument, the finalizer only marks the instance as disposed.
    /// </summary>
    ~SpeechCommandService()
    {
        Dispose(false);
    }
}
