/*
 * Polls the current threat level from the server on a one-shot timer and copies it into the shared
 * global data on the UI dispatcher, and also lets the caller set a new level. Start stores the
 * main window, creates a cancellation source and fires the timer at once. Each read re-arms the
 * timer for another 10 seconds after it finishes, so reads run one at a time. After a successful
 * read or set, the main window's restart-command flag is cleared under its writer lock, and an
 * expired session stops polling and may trigger logout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services
{
    public class CurrentThreatLevelSettings : ICurrentThreatLevelSettings, IDisposable
    {
        private bool isDisposed;
        private readonly ILoggerAdapter<CurrentThreatLevelSettings> logger;
        private readonly IThreatLevels threatLevels;
        private readonly GlobalData globalData;

        private IMainWindow mainWindow;
        private Timer threatLevelTimer;
        /// <summary>
        /// Delay in milliseconds between one read finishing and the next starting: 10000 ms is 10
        /// seconds.
        /// </summary>
        private const int threatLevelTimerInterval = 10000;
        private CancellationTokenSource cancellationSource;

        public CurrentThreatLevelSettings(ILoggerAdapter<CurrentThreatLevelSettings> logger, IThreatLevels threatLevels, GlobalData globalData)
        {
            this.logger = logger;
            this.threatLevels = threatLevels;
            this.globalData = globalData;

            threatLevelTimer = new Timer(threatLevelTimerCallback);
            // -1 is an infinite due time and period, so the timer stays idle until Start arms it.
            threatLevelTimer.Change(-1, -1);
        }

        public void Start(IMainWindow mainWindow)
        {
            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this, nameof(Start)));
            this.mainWindow = mainWindow;

            // A fresh source is made on each Start and must exist before the timer fires, because
            // ReadThreatLevel reads its token; Stop cancels it.
            cancellationSource = new CancellationTokenSource();
            // Due time 0 fires one read immediately; period -1 means no repeat, so each read must
            // re-arm the timer itself.
            threatLevelTimer.Change(0, -1);
        }

        public void threatLevelTimerCallback(object state)
        {
            // The task is not awaited, so this thread returns at the first await; ReadThreatLevel
            // catches its own exceptions.
            ReadThreatLevel().ConfigureAwait(false);
        }

        private async Task ReadThreatLevel()
        {
            try
            {
                var currentValue = await threatLevels.GetCurrent(cancellationSource.Token).ConfigureAwait(false);

                // A -1 timeout waits for the writer lock with no limit.
                mainWindow.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
                mainWindow.ServicesRestartCommandSent = false;
                mainWindow.ServicesRestartCommandSentLock.ReleaseWriterLock();

                // The global value is written on the window's dispatcher, and only when the ID
                // differs, so an unchanged level is not reassigned.
                mainWindow.Window.Dispatcher.BeginInvoke(
                    () =>
                    {
                        if (globalData.CurrentThreatLevel != currentValue.ID)
                        {
                            globalData.CurrentThreatLevel = currentValue.ID;
                        }
                    }
                );

                // Re-armed after a successful read; logged errors below re-arm the timer too.
                threatLevelTimer.Change(threatLevelTimerInterval, -1);
            }
            catch (OperationCanceledException)
            {
            }
            catch (UnauthorizedAccessException)
            {
                // The timer is not re-armed on this path, so polling ends; Stop and the logout
                // check run on the window's dispatcher.
                mainWindow.Window.Dispatcher.BeginInvoke(() =>
                    {
                        Stop();

                        // With the null-conditional, a null main window yields null, not false, so
                        // logout is skipped as it is when the database was restored.
                        if (mainWindow?.DatabaseRestored == false)
                        {
                            var routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                            Application.Current.Dispatcher.BeginInvoke(() =>
                                routedCmd?.Execute("Your session has expired.", Application.Current.MainWindow)
                            );
                        }
                    }
                );
            }
            catch (GalleLin.Common.ExecutionException ex)
            {
                // Matches the exact message text; any other ExecutionException is logged and polling continues.
                if (ex.IsVisibleToUser && ex.Message.Equals("Your session has expired."))
                {
                    // Only a user-visible exception whose message equals the session-expired text
                    // ends polling this way; the timer is not re-armed.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            Stop();
                            if (mainWindow?.DatabaseRestored == false)
                            {
                                (Application.Current.Resources["Logout"] as RoutedCommand)?.Execute("Your session has expired.", Application.Current.MainWindow);
                            }
                        }
                    );
                }
                else
                {
                    logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(ReadThreatLevel)));
                    // Any other ExecutionException is logged and polling resumes after the usual
                    // 10-second delay.
                    threatLevelTimer.Change(threatLevelTimerInterval, -1);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(ReadThreatLevel)));
                threatLevelTimer.Change(threatLevelTimerInterval, -1);
            }
        }

        public void Stop()
        {
            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this, nameof(Stop)));
            threatLevelTimer.Change(-1, -1); // Turn timer off
            // Cancelling aborts an in-flight GetCurrent; the resulting OperationCanceledException
            // is swallowed without re-arming, so no further reads occur.
            cancellationSource?.Cancel();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag makes repeated calls no-ops; from the finalizer, disposing is false
        /// and the timer is left alone.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    threatLevelTimer.Change(threatLevelTimerInterval, -1);
                    threatLevelTimer.Dispose();
                }
            }
            isDisposed = true;
        }

        ~CurrentThreatLevelSettings()
        {
            Dispose(false);
        }

        /// <summary>
        /// Errors other than UnauthorizedAccessException are logged and swallowed, so the returned
        /// task completes normally and the caller is not told that the set failed.
        /// </summary>
        public async Task SetCurrent(GalleLin.Common.ThreatLevel level)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this, nameof(SetCurrent))}({level})");

                await threatLevels.SetCurrent(level).ConfigureAwait(false);

                mainWindow.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
                mainWindow.ServicesRestartCommandSent = false;
                mainWindow.ServicesRestartCommandSentLock.ReleaseWriterLock();
            }
            catch (UnauthorizedAccessException)
            {
                // Unlike the polling path, Stop runs directly on the calling thread; only the
                // logout command is posted to the dispatcher.
                Stop();

                if (mainWindow?.DatabaseRestored == false)
                {
                    var routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                        routedCmd?.Execute("Your session has expired.", Application.Current.MainWindow)
                    );
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this, nameof(SetCurrent))}({level})");
            }
        }
    }
}
