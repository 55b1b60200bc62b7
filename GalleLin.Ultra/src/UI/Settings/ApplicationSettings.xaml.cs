/*
 * Lets the user edit the colour theme and the speech-control option, working on a view model whose
 * edit session is opened, cancelled and closed through BeginEdit, CancelEdit and EndEdit. The
 * speech option and its help text are shown only when the license has the UltraGraf optional
 * feature enabled. Save copies the view model into the shared AppSettings, persists it, and then
 * acts only on what changed: it switches the theme or fires a routed command kept in the
 * application resources. Close finds this view's dock panel by name in the main window and closes
 * it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Settings.Model;
using DevExpress.Xpf.Docking;
using System.Linq;
using System.Windows.Input;
using System;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.Settings;

/// <summary>
/// Логика взаимодействия для ApplicationSettings.xaml
/// </summary>
public partial class ApplicationSettings
{
    /// <summary>
    /// Bound as DataContext; edits stay here and reach settings only when Save copies them over.
    /// </summary>
    private ApplicationSettingsViewModel Model;
    private readonly AppSettings settings;
    private readonly GlobalData globalData;

    public ObservableCollection<UniversalItem<string>> ThemesSource { get; private set; }

    public ApplicationSettings(AppSettings settings, GlobalData globalData)
    {
        this.settings = settings;
        this.globalData = globalData;

        ThemesSource = new ObservableCollection<UniversalItem<string>>(ThemeSwitcher.GetThemes().Select(x => new UniversalItem<string>(x.Item1, x.Item2)));


        InitializeComponent();

        // Any is false on an empty feature list, so a license without features hides speech
        // control.
        var speechServiceEnabled = globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.UltraGraf && x.IsEnabled);

        // A saved AllowSpeechControl of true still shows as false when the feature is not
        // licensed.
        Model = new ApplicationSettingsViewModel()
        {
            CurrentTheme = settings.CurrentTheme,
            AllowSpeechControl = speechServiceEnabled && settings.AllowSpeechControl
        };

        DataContext = Model;

        Model.EndEdit();

        if (!speechServiceEnabled)
        {
            SpeechControlCheckBox.Visibility = Visibility.Collapsed;
        }
        else
        {
            // The service is resolved only when the feature is on; its commands are joined one per
            // line into the help text.
            var _speechCommandService = (App.Current as App).serviceProvider.GetRequiredService<ISpeechCommandService>();
            commandsHelp.Text = string.Join(Environment.NewLine, _speechCommandService.GetAvailableCommands()).Trim();
        }

        // Opens the edit session that Cancel and Save later close; both reopen it at once, so
        // another edit can follow.
        Model.BeginEdit();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Goes back to the values held at the last BeginEdit, that is, the initial or last saved
        // state.
        Model.CancelEdit();
        Model.BeginEdit();
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        Model.EndEdit();

        // The old values are taken before being overwritten, so only a real change switches the
        // theme or fires the command.
        var oldTheme = settings.CurrentTheme;
        var oldSpeechSetting = settings.AllowSpeechControl;

        settings.CurrentTheme = Model.CurrentTheme;
        settings.AllowSpeechControl = Model.AllowSpeechControl;
        settings.Save();

        Model.BeginEdit();

        if (oldTheme != Model.CurrentTheme)
        {
            ThemeSwitcher.SetTheme(settings.CurrentTheme, globalData.CurrentThreatLevel);
        }

        // If the resource key is missing or does not hold a RoutedCommand, nothing is fired; the
        // main window is the target.
        if (oldSpeechSetting != Model.AllowSpeechControl && (App.Current.Resources["SpeechControllSettingsChanged"] as RoutedCommand) is RoutedCommand command)
        {
            command.Execute(null, App.Current.MainWindow);
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void Close()
    {
        // Returns quietly when there is no main window or no panel whose Name equals the enum
        // value's name.
        var window = this.GetMainWindow();
        if (window == null) return;

        var item = window.DockManager.GetItems()
            .OfType<LayoutPanel>()
            .FirstOrDefault(x => x.Name == OpenedWindowTypes.ApplicationSettings.ToString());
        if (item == null) return;

        window.DockManager.DockController.Close(item);
    }

    private void Question_MouseUp(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Released)
        {
            CommandsHelp.Visibility = Visibility.Visible;
        }
    }

    private void CommandsHelp_Close(object sender, RoutedEventArgs e)
    {
        CommandsHelp.Visibility = Visibility.Collapsed;
    }
}
