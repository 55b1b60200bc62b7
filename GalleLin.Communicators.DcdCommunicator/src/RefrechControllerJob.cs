/*
 * Keeps controller clocks in step with the host. A timer pushes the time to every online
 * controller at each ReloadClockTimeout interval, and a loop that wakes once a minute detects
 * jumps in the system clock and pushes the time at once. Start builds the logger, the token and
 * the background task. Stop cancels the token, which disposes the timer and ends the loop's delay.
 * OnTimeChanged is the path both triggers share, and it holds the controller factory lock while it
 * walks the list.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.DcdCommunicator
{
    class RefrechControllerJob
    {
        private Microsoft.Extensions.Logging.ILogger<RefrechControllerJob> logger;
        private Task refreshTask;
        private CancellationTokenSource cancellationTokenSource;

        public void Start()
        {
            lock (this)
            {
                logger = DCDSettings.Default.ServiceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<RefrechControllerJob>>();
                cancellationTokenSource = new CancellationTokenSource();
                refreshTask = RefreshJob();
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (cancellationTokenSource != null)
                    cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// State is false for routine timer ticks and true when a clock jump was detected, and the
        /// flag is passed on to each online controller's SetDateTime.
        /// </summary>
        private void OnTimeChanged(object state)
        {
            bool bSinhronize = (bool)state;

            lock (ControllerObject.ControllerFactory)
            {
                if (bSinhronize)
                    logger.LogInformation("System Time was Changed");               

                ControllerObject.ControllerFactory.GetControllerList().ForEach((item) =>
                {
                    if (item.IsOnline)
                        item.SetDateTime(bSinhronize);
                });
            }
        }

        private async Task RefreshJob()
        {
            var timerInterval = DCDSettings.Default.ReloadClockTimeout;
            var refreshTimer = new Timer(OnTimeChanged, false, timerInterval, timerInterval);
            // Cancelling the token disposes the timer, and the cancelled Task.Delay then ends the
            // loop with an exception inside the stored task.
            cancellationTokenSource.Token.Register(() => refreshTimer.Dispose());
            while (true)
            {
                var prevTime = DateTime.Now;
                var nextTime = prevTime.AddMinutes(1);
                await Task.Delay(60000, cancellationTokenSource.Token);
                var currTime = DateTime.Now;
                // The loop expects to wake one minute after prevTime. If the clock was moved
                // forward five minutes, currTime − nextTime is about five minutes, which is beyond
                // the 30 second tolerance, so the time is pushed now and the periodic timer
                // restarts its interval.
                if (((currTime - nextTime).Duration() > TimeSpan.FromSeconds(30)) || (currTime.Year != prevTime.Year))
                {
                    refreshTimer.Change(timerInterval, timerInterval);
                    OnTimeChanged(true);
                }

                // A changed ReloadClockTimeout takes effect within a minute.
                if (timerInterval != DCDSettings.Default.ReloadClockTimeout)
                {
                    timerInterval = DCDSettings.Default.ReloadClockTimeout;
                    refreshTimer.Change(timerInterval, timerInterval);
                }
            }
        }
    }
}
