using System;
using System.Diagnostics;

using GalleLin.Common.Interfaces;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// Time counter. Logs time from creation to disposition.
    /// </summary>
    public class TimeCounter : IDisposable
    {
        private readonly Stopwatch _StopWatch;

        private readonly string _Name;

        private readonly Func<string> _EndMessage;

        private readonly ILoggerAdapter _Log;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="log">Logger adapter.</param>
        /// <param name="name">Name of a code block.</param>
        /// <param name="showStart">Indicates if log will contain message about code block execution start.</param>
        public TimeCounter(ILoggerAdapter log, string name, bool showStart = false)
        {
            // Log is checked before name, so a call with both null reports the log argument.
            if (log == null) throw new ArgumentNullException("log");

            _Log = log;

            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            _Name = name;


            if (showStart)
            {
                string messageStart = "-- START --- - " + _Name;
                _Log.LogInformation(messageStart);
            }

            // The stopwatch starts only after the optional start message, so logging time is not
            // counted in the measurement.
            _StopWatch = new Stopwatch();
            _StopWatch.Start();
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="log">Logger adapter.</param>
        /// <param name="name">Name of a code block.</param>
        /// <param name="endMessage">Function to retrieve string message displaying at time counter disposition.</param>
        public TimeCounter(ILoggerAdapter log, string name, Func<string> endMessage)
            : this(log, name, false)
        {
            _EndMessage = endMessage;
        }

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            // Dispose is not guarded against repeated calls, so each call logs again with the
            // stopped elapsed time.
            _StopWatch.Stop();

            // Elapsed time is written as hh:mm:ss.fff followed by the block name, for example
            // "00:00:01.250 - Export".
            string message = _StopWatch.Elapsed.ToString(@"hh\:mm\:ss\.fff") + " - " + _Name;

            if (_EndMessage != null)
            {
                // An exception from the end-message callback is logged and swallowed, so the
                // timing line is still written with no suffix.
                try
                {
                    message += ": " + _EndMessage();
                }
                catch (Exception ex)
                {
                    _Log.LogError(ex.ToString());
                }
            }

            _Log.LogInformation(message);
        }
    }
}
