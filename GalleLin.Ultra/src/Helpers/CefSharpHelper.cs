/*
 * Starts the CefSharp browser engine once per process, after checking the registry for the Visual
 * C++ runtime. InitializeCefSharp(Window) calls Startinit, which sets the static
 * BrowserInitialized flag when the check passes, so later calls skip both the check and the start.
 * When the runtime is not found, Startinit opens a download window and the caller then shows a
 * message asking the user to install it and reopen. A registry error shows a critical-error
 * dialog, and the caller also reports failure.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Wpf;

namespace GalleLin.Ultra.Helpers
{
    public static class CefSharpHelper
    {
        /// <summary>
        /// The parameterless InitializeCefSharp handles its own exceptions, so this flag is set
        /// whenever the registry check passes.
        /// </summary>
        static bool BrowserInitialized;

        public static bool InitializeCefSharp(this Window window)
        {
            // False covers both a missing runtime and a thrown exception, so this message follows
            // either the download window or the critical-error dialog.
            if (!Startinit(window))
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Video player", "Install downloaded vc_redist.x86.exe and re-open current window.", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = window,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// {0} takes the optional WOW6432Node\ segment and {1} the architecture name.
        /// </summary>
        const string registryKey = @"SOFTWARE\{0}Microsoft\VisualStudio\14.0\VC\Runtimes\{1}";

        private static bool Startinit( Window window)
        {
            if (!BrowserInitialized)
            {
                // The key is chosen by process bitness. A 64-bit process reads Runtimes\X64. A
                // 32-bit process on 64-bit Windows reads WOW6432Node\...\x86, and on 32-bit
                // Windows it reads ...\x86 directly.
                string uninstallKey;

                //Checks if OS is 32 or 64, and checks registry path accordingly

                if (Is64BitWindows())
                    // 64 bit - nothing needs to be in path
                    uninstallKey = string.Format(registryKey, "", "X64");
                else
                    uninstallKey = string.Format(registryKey, Environment.Is64BitOperatingSystem ? @"WOW6432Node\" : "", "x86");

                try
                {
                    using (var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKey))
                    {
                        if (rk == null)
                        {
                            ShowNoRedistributablePackagesInstalled(window);
                            return false;
                        }

                        // The runtime counts as present only when the Installed value converts to
                        // 1; a missing key, a missing value or any other value opens the download
                        // window.
                        Object installed = rk.GetValue("Installed");
                        if (installed == null)
                        {
                            ShowNoRedistributablePackagesInstalled(window);
                            return false;
                        }
                        var install = GalleLin.Common.Converter.ToInt32(installed, 0);

                        if (install != 1)
                        {
                            ShowNoRedistributablePackagesInstalled(window);
                            return false;
                        }
                    }

                    InitializeCefSharp();
                    BrowserInitialized = true;
                }
                catch (Exception ex)
                {
                    new Ultra.UI.ModalWindows.CriticalError { ErrorMessage = { Text = ex.Message }, StackTrace = { Text = ex.ToString() }, Owner = window }.ShowDialog();
                    return false;
                }
            }
            return true;
        }

        //Checks if OS is 64 bit
        private static bool Is64BitWindows()
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this tests the
            // running process, not the operating system.
            return 8 == System.IntPtr.Size;
        }

        private static void ShowNoRedistributablePackagesInstalled(Window window)
        {
            var w = new Ultra.UI.ModalWindows.DownloadVCRedist();
            Extentions.WindowExtention.ShowChildModal(window, w);
        }


        /// <summary>
        /// NoInlining keeps this body out of its callers, so the CefSharp types it references are
        /// resolved only when this method itself is compiled and run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeCefSharp()
        {
            try
            {
                var settings = new CefSharp.Wpf.CefSettings();

                // The browser cache goes under the user's TEMP folder; if that variable is unset,
                // Path.Combine receives null and throws, and the catch below shows the error.
                settings.CachePath = Path.Combine(Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User), "UltraBrowserCache");

                // performDependencyCheck is false, so CefSharp skips its own check for its native
                // files.
                CefSharp.Cef.Initialize(settings, performDependencyCheck: false, browserProcessHandler: null);
            }
            catch (Exception e)
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Load Error",
                    e.ToString(), 
                    MessageBoxButton.OK, 
                    MessageBoxResult.OK, 
                    new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Application.Current.MainWindow,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    });
            }
        }
    }

}
