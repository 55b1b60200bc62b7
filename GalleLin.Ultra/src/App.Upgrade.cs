using System.Windows;
using GalleLin.Ultra.UI.ModalWindows;

namespace GalleLin.Ultra
{
    /// <summary>
    /// The upgrade hand-over (ComponentVersions calls it once the package is uploaded).
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The server is upgrading from the uploaded package: the main window gives way to the upgrade
        /// window, which waits for the result and then ends the application.
        /// </summary>
        public void RunUpgrade(string FileName)
        {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            MainWindow?.Hide();
            new SystemUpgrade(FileName).Show();
        }
    }
}
