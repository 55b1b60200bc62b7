using System.IO;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Services;
using GalleLin.Ultra.UI.ModalWindows;

namespace GalleLin.Ultra
{
    /// <summary>
    /// The start itself and the upgrade hand-over: they open the login form, the main window and the
    /// upgrade window, so they build with the screens.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            new ApplicationConfigurator().Configure((provider, levelSwitch) =>
            {
                serviceProvider = provider;
                LevelSwitch = levelSwitch;
            });
            Directory.CreateDirectory(AlarmSoundFolder);

            var login = serviceProvider.GetRequiredService<LoginForm>();
            if (login.ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            var mainWindow = serviceProvider.GetRequiredService<IMainWindow>().Window;
            MainWindow = mainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            mainWindow.Show();
        }
    }
}
