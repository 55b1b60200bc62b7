/*
 * Holds a single Serilog logger that writes asynchronously to a daily rolling file named after the
 * company ID. SetCompanyID builds that logger, writes a banner at Information level, and only then
 * applies the configured level. Until it is called, Log is null.
 */
using System;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.File;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// Provides logging for the solution.
    /// </summary>
    public class CompanyLog
    {
        private static CompanyLog _Instance;
        public static CompanyLog Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CompanyLog();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Replaced by a new logger on every SetCompanyID call.
        /// </summary>
        public ILogger Log { get; private set; }

        public int CustomerID { get; private set; }

        /// <summary>
        /// Sets the current company ID.
        /// </summary>
        public void SetCompanyID(int customerID)
        {
            this.CustomerID = customerID;

            // Starts at Information so the banner below passes regardless of the configured level.
            LoggingLevelSwitch levelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);
            // The root accepts every level; filtering is left to the switch on the sub-logger.
            Serilog.LoggerConfiguration logConfiguration = new LoggerConfiguration().MinimumLevel.Verbose();
            // The rolling sink inserts the date before ".log", so company 42 gets one
            // Logs/MLO-42-<date>.log file per day. Each file is capped at 1073741824 bytes (1
            // GiB), and old files beyond the configured archive count are deleted.
            this.Log = logConfiguration.Enrich.FromLogContext().WriteTo.Logger(l => l.MinimumLevel.ControlledBy(levelSwitch).WriteTo.Async(c => c.File($"Logs/MLO-{customerID}-.log",
                    restrictedToMinimumLevel: LogEventLevel.Verbose, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        retainedFileCountLimit: MobileLockOneSettings.Default.LogFileArchiveEntriesCount, rollingInterval: RollingInterval.Day, fileSizeLimitBytes: 1073741824))).CreateLogger();

            // Banner of blank lines, 80-dash rules, company ID, times and log settings that marks
            // where this logger's output begins.
            this.Log.Information(string.Empty);
            this.Log.Information(string.Empty);
            this.Log.Information(string.Empty.PadRight(80, '-'));
            this.Log.Information("    MOBILE LOCK ONE logs");
            this.Log.Information(string.Empty);
            this.Log.Information($"CompanyID.........: {this.CustomerID}");
            this.Log.Information("UTC time..........: " + DateTime.UtcNow.ToString("u"));
            this.Log.Information("Local time........: " + DateTime.Now.ToString("u") + " " + TimeZoneInfo.Local.StandardName);
            this.Log.Information($"Log Level.........: {MobileLockOneSettings.Default.LogEventLevel}");
            this.Log.Information($"Log Max Count.....: {MobileLockOneSettings.Default.LogFileArchiveEntriesCount}");
            this.Log.Information(string.Empty.PadRight(80, '-'));
            this.Log.Information(string.Empty);

            // Set after the banner, so a level above Information still lets the banner through and
            // hides later Information entries.
            levelSwitch.MinimumLevel = MobileLockOneSettings.Default.LogEventLevel;
        }
    }
}
