/*
 * Holds one process-wide Serilog logger that writes to a per-customer file rolled daily, and
 * rebuilds it when a different customer ID is set. Log stays null until SetCompanyID builds it.
 * Close disposes it so the async file sink flushes.
 */
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;

namespace GalleLin.Communicators.LanlatoCommunicator.Common
{
    public class CompanyLog
    {

        static CompanyLog _Instance;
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

        public ILogger Log { get; private set; }
        public int CustomerID { get; private set; }


        /// <summary>
        /// Returns early when the ID is unchanged. Since CustomerID starts at 0, a first call with
        /// 0 leaves Log null.
        /// </summary>
        public void SetCompanyID(int customerID)
        {
            if (CustomerID == customerID)
            {
                return;
            }

            CustomerID = customerID;

            // The switch takes the minimum level from the settings. The file sink accepts Verbose,
            // so the switch is the only level filter.
            LoggingLevelSwitch logLevelSwitch = new LoggingLevelSwitch(LanlatoSettings.Default.LogEventLevel);
            // Daily rolling puts the date before the extension, so ID 42 writes
            // Logs/Lanlato-42-<date>.log. Each file is capped at 1073741824 bytes (1 GiB), and
            // LogFileArchiveEntriesCount sets how many files are kept.
            Log = new LoggerConfiguration()
                .Enrich.FromLogContext()
                .MinimumLevel.ControlledBy(logLevelSwitch)
                .WriteTo.Logger(l => l.WriteTo.Async(c  => c.File(
                                         $"Logs/Lanlato-{customerID}-.log",
                                         LogEventLevel.Verbose,
                                         "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                         fileSizeLimitBytes: 1073741824,
                                         retainedFileCountLimit: LanlatoSettings.Default.LogFileArchiveEntriesCount,
                                         rollingInterval: RollingInterval.Day
                                         )), LogEventLevel.Verbose)
                .CreateLogger();

            // Writes a banner with the customer ID, both clocks and the level settings, so each
            // rebuilt logger's output opens with its configuration.
            Log.Information(string.Empty);
            Log.Information(string.Empty);
            Log.Information(string.Empty.PadRight(80, '-'));
            Log.Information("    LANLATO logs");
            Log.Information(string.Empty);
            Log.Information($"CompanyID.........: {CustomerID}");
            Log.Information("UTC time..........: " + DateTime.UtcNow.ToString("u"));
            Log.Information("Local time........: " + DateTime.Now.ToString("u") + " " + TimeZoneInfo.Local.StandardName);
            Log.Information($"Log Level.........: {LanlatoSettings.Default.LogLevel}");
            Log.Information($"Log Event Level...: {LanlatoSettings.Default.LogEventLevel}");
            Log.Information($"Log Max Count.....: {LanlatoSettings.Default.LogFileArchiveEntriesCount}");
            Log.Information(string.Empty.PadRight(80, '-'));
            Log.Information(string.Empty);
        }

        public void Close()
        {
            // Only Serilog's concrete Logger is disposed; a null Log does nothing.
            if (!(Log is Logger logger))
            {
                return;
            }

            logger.Dispose();
        }
    }
}
