/*
 * Holds process-wide settings in one shared instance, reached through Default. Its log properties
 * parse configuration values on every read and fall back to defaults. Configuration must be
 * assigned before any of them is read.
 */
using Microsoft.Extensions.Configuration;
using System;
using Microsoft.Extensions.Logging;
using Serilog.Events;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    internal class LanlatoSettings
    {
        public IConfiguration Configuration { get; set; }

        public IServiceProvider ServiceProvider { get; set; }

        public string DatabaseName { get; internal set; }

        private static LanlatoSettings _default = new LanlatoSettings();

        private LanlatoSettings()
        {
        }

        public static LanlatoSettings Default => _default;
     

        /// <summary>
        /// Parsed with a case-sensitive Enum.TryParse, and a missing or unparsable key gives Error.
        /// For example, "Trace" is a LogLevel name but not a LogEventLevel name, so LogEventLevel
        /// would fall back to Error for that value.
        /// </summary>
        public LogLevel LogLevel
        {
            get
            {
                if (!Enum.TryParse(Configuration["LogLevel"], out LogLevel level))
                {
                    level = LogLevel.Error;
                }
                return level;
            }
        }


        public LogEventLevel LogEventLevel
        {
            get
            {
                if (!Enum.TryParse(Configuration["LogLevel"], out LogEventLevel level))
                {
                    level = LogEventLevel.Error;
                }
                return level;
            }
        }

        /// <summary>
        /// Falls back to 30 only when the value fails to parse. A value such as "0" or "-5" is
        /// returned as it is, with no range check.
        /// </summary>
        public int LogFileArchiveEntriesCount
        {
            get
            {
                if (!int.TryParse(Configuration["LogFileArchiveEntriesCount"], out int count))
                {
                    count = 30;
                }
                return count;
            }
        }
    }
}
