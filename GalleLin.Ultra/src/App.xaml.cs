using System.IO;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Serilog.Core;

namespace GalleLin.Ultra
{
    /// <summary>
    /// The client's start: builds the container (ApplicationConfigurator), signs in with the login form
    /// shown modally, then opens the main window. The application ends with the main window, or at once
    /// when the login is cancelled.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The running application as App (the screens read App.Current.serviceProvider).
        /// </summary>
        public static new App Current => (App)Application.Current;

        /// <summary>
        /// The container built at start; the windows and caches are resolved from it.
        /// </summary>
        public ServiceProvider serviceProvider { get; private set; }

        /// <summary>
        /// The minimum level of the file log (Error at start).
        /// </summary>
        public LoggingLevelSwitch LevelSwitch { get; private set; }

        /// <summary>
        /// The alarm sounds downloaded from the server, as "ID-Revision.mp3".
        /// </summary>
        public string AlarmSoundFolder { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", "AlarmSounds");

        protected override void OnExit(ExitEventArgs e)
        {
            serviceProvider?.Dispose();
            Serilog.Log.CloseAndFlush();
            base.OnExit(e);
        }

        public void CloseApplication()
        {
            Shutdown();
        }
    }
}
