/*
 * Start launches a single background loop that wakes every two minutes until fifteen minutes pass
 * or the shared cancellation source is signalled. Stop and Dispose both signal that source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Services.Scheduler.Interfaces;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
    public class LicneseViolationSender : ILicneseViolationSender, IDisposable
    {
        /// <summary>
        /// Set after the first Dispose call, so the source is cancelled and disposed only once.
        /// </summary>
        private bool isDisposed;
        private readonly CancellationTokenSource source;
        private Task task;
        private readonly ILoggerAdapter<LicneseViolationSender> logger;
        private readonly IServiceRestart serviceRestart;
        private readonly IEventSender eventSender;

        public LicneseViolationSender(ILoggerAdapter<LicneseViolationSender> logger, IServiceRestart serviceRestart, IEventSender eventSender)
        {
            source = new CancellationTokenSource();
            this.logger = logger;
            this.serviceRestart = serviceRestart;
            this.eventSender = eventSender;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, which leaves the managed source untouched.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (!source.IsCancellationRequested)
                        source.Cancel();
                     source.Dispose();
                }
            }

            isDisposed = true;
        }

        ~LicneseViolationSender()
        {
            Dispose(false);
        }

        public void Start(int CompanyID, string Message)
        {
            // Only the first call starts a loop; later calls, even after Stop, keep the existing
            // task.
            if (task == null)
            {
                // The deadline is fixed once, from local time, when the loop starts.
                var StopTime = DateTime.Now.AddMinutes(15);
                task = Task.Run(async () =>
                {
                    while (DateTime.Now < StopTime && !source.IsCancellationRequested)
                    {

                        // Cancelling during the delay ends the wait early with a cancellation
                        // exception instead of a full two-minute sleep.
                        await Task.Delay(1000 * 120, cancellationToken: source.Token);
                    }
                }, source.Token);
            }
        }

        public void Stop()
        {
            source.Cancel();
        }
    }
}
