/*
 * Extends a Serilog LoggerConfiguration with per-namespace log files listed in LogFilesConfig.json
 * next to the executable. When that file is absent or cannot be applied, it falls back to the
 * application's configuration. The sink path, rolling interval, templates and levels are read
 * directly from the Serilog section of appsettings.json, with built-in defaults for anything
 * missing. Each listed namespace gets its own filtered file sub-logger. A general sub-logger
 * excludes those namespaces, so their events land only in their own files. The console sink is
 * attached to the root configuration, not to the general sub-logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Filters;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;
using Newtonsoft.Json.Linq;
using System.IO;

namespace GalleLin.ServerCommon.Services
{
    public static class ConfigureLogFilesHelper
    {
        /// <summary>
        /// Returns an empty string on success, or the exception text that caused the fallback to
        /// ReadFrom.Configuration. A given customerID replaces "{Customer}" in entry paths, so
        /// "Logs/{Customer}/api.log" with 42 becomes "Logs/42/api.log".
        /// </summary>
        public static string ConfigureLogFiles(this LoggerConfiguration configuration, IConfigurationRoot configurationRoot, int? customerID = null)
        {
            string info = string.Empty;
            var logFilesConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogFilesConfig.json");
            // Parsed before the existence check because the per-namespace sinks, the general sink
            // and the console sink all reuse these settings.
            var serilogSettings = ParceSerilogSettins();
            if (File.Exists(logFilesConfigPath))
            {
                try
                {
                    FileLog[] items = JsonConvert.DeserializeObject<FileLog[]>(File.ReadAllText(logFilesConfigPath));
                    foreach (FileLog item in items)
                    {
                        var path = item.Path;
                        if (customerID.HasValue)
                        {
                            path = path.Replace("{Customer}", customerID.ToString()!);
                        }
                        // Matching.FromSource keeps only events whose source context is the
                        // namespace or lies beneath it, and the entry's own minimum level applies
                        // to them. Writes go through an async wrapper with a 10000-event buffer.
                        configuration.WriteTo.Logger(l => l.Filter.ByIncludingOnly(Matching.FromSource(item.Namespace))
                                .MinimumLevel.Is(item.MinimumLevel)
                                .WriteTo.Async(c => c.File(path, shared: serilogSettings.FileSink.shared, rollingInterval: serilogSettings.FileSink.rollingInterval, outputTemplate: serilogSettings.FileSink.outputTemplate), 10000));
                    }
                    //Add general log file
                    configuration.WriteTo.Logger(l => l.ConfigureLevels(serilogSettings)
                            .FilterExclude(items: items)
                            .WriteTo.Async(c => c.File(serilogSettings.FileSink.path, shared: serilogSettings.FileSink.shared, rollingInterval: serilogSettings.FileSink.rollingInterval, outputTemplate: serilogSettings.FileSink.outputTemplate), 10000))
                            .ConfigureConsoleSink(serilogSettings);
                }
                catch (Exception ex)
                {
                    info = ex.ToString();
                    configuration.ReadFrom.Configuration(configurationRoot);
                }
            }
            else
            {
                configuration.ReadFrom.Configuration(configurationRoot);
            }
            return info;
        }

        /// <summary>
        /// On Windows the console sink is always added. Elsewhere it is added only for interactive
        /// processes, so a daemon without a terminal writes no console output. Its level filter is
        /// the default level parsed from appsettings.json.
        /// </summary>
        private static LoggerConfiguration ConfigureConsoleSink(this LoggerConfiguration configuration, SerilogSettings settings)
        {
            bool enableConsoleSink = true;
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                //not services mode
                enableConsoleSink = Environment.UserInteractive;
            }
            if (enableConsoleSink)
            {
                configuration.WriteTo.Async(l => l.Console(
                    outputTemplate: settings.ConsoleSink.outputTemplate,
                    restrictedToMinimumLevel: settings.Levels.MinimumLevel),
                    10000);
            }
            return configuration;
        }
        /// <summary>
        /// Sets the general sub-logger's default level and each namespace override. With no Serilog
        /// section the default stays Error.
        /// </summary>
        private static LoggerConfiguration ConfigureLevels(this LoggerConfiguration configuration, SerilogSettings settings)
        {
            configuration.MinimumLevel.Is(settings.Levels.MinimumLevel);
            foreach (var item in settings.Levels.Override)
            {
                configuration.MinimumLevel.Override(item.NameSpace, item.Level);
            }
            return configuration;
        }
        /// <summary>
        /// Each ByExcluding call adds another filter, and an event is dropped if any of them
        /// matches, so every namespace with its own file is left out of the general log.
        /// </summary>
        private static LoggerConfiguration FilterExclude(this LoggerConfiguration configuration, FileLog[] items)
        {
            foreach (var item in items)
            {
                configuration.Filter.ByExcluding(Matching.FromSource(item.Namespace));
            }
            return configuration;
        }
        /// <summary>
        /// Looks for a File sink listed directly under WriteTo and, if there is none, inside the
        /// first Async wrapper's configure list; the Console sink is found the same way. A missing
        /// Serilog section, WriteTo array or Args node makes an indexer return null and a later
        /// call throw. The empty catch then keeps the defaults plus whatever was already parsed, so
        /// callers never see a parse error.
        /// </summary>
        private static SerilogSettings ParceSerilogSettins()
        {
            var settings = new SerilogSettings();
            var appSettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
            try
            {
                if (!File.Exists(appSettingsPath))
                {
                    return settings;
                }
                //try to get serilog settings
                var serilog = JObject.Parse(File.ReadAllText(appSettingsPath))["Serilog"];
                var writeto = serilog["WriteTo"].Children().ToList();
                var fileSink = writeto.FirstOrDefault(x => x["Name"].Value<string>() == "File");
                if (fileSink != null)
                {
                    settings.FileSink = fileSink["Args"].ToObject<FileSinkSettings>()!;
                }
                else
                {
                    var asyncSink = writeto.FirstOrDefault(x => x["Name"].Value<string>() == "Async");
                    if (asyncSink != null)
                    {
                        fileSink = asyncSink["Args"]["configure"].FirstOrDefault(x => x["Name"].Value<string>() == "File");
                        if (fileSink != null)
                        {
                            settings.FileSink = fileSink["Args"].ToObject<FileSinkSettings>()!;
                        }
                    }
                }
                var consoleSink = writeto.FirstOrDefault(x => x["Name"].Value<string>() == "Console");
                if (consoleSink != null)
                {
                    settings.ConsoleSink = consoleSink["Args"].ToObject<ConsoleSinkSettings>()!;
                }
                else
                {
                    var asyncSink = writeto.FirstOrDefault(x => x["Name"].Value<string>() == "Async");
                    if (asyncSink != null)
                    {
                        consoleSink = asyncSink["Args"]["configure"].FirstOrDefault(x => x["Name"].Value<string>() == "Console");
                        if (consoleSink != null)
                        {
                            settings.ConsoleSink = consoleSink["Args"].ToObject<ConsoleSinkSettings>()!;
                        }
                    }
                }
                var minimumLevel = serilog["MinimumLevel"];
                if (minimumLevel != null)
                {
                    // A missing "Default" falls back to the name "Error". Override is read as a
                    // namespace-to-level map, so an entry "Microsoft": "Warning" becomes one
                    // OverrideLevel.
                    settings.Levels.MinimumLevel = Converter.ToEnum<LogEventLevel>(minimumLevel["Default"]?.Value<string>() ?? "Error");
                    Dictionary<string, string> dictionary = minimumLevel["Override"].ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
                    settings.Levels.Override.AddRange(dictionary.Select(x => new OverrideLevel { Level = Converter.ToEnum<LogEventLevel>(x.Value ?? "Error"), NameSpace = x.Key }));
                }
            }
            catch { }
            return settings;
        }

        private class SerilogSettings
        {
            public LoggingLevel Levels { get; set; } = new LoggingLevel();
            public FileSinkSettings FileSink { get; set; } = new FileSinkSettings();
            public ConsoleSinkSettings ConsoleSink { get; set; } = new ConsoleSinkSettings();
        }
        private class FileSinkSettings
        {
            /// <summary>
            /// These defaults survive for any argument the File sink entry omits, because ToObject
            /// sets only the properties present in the JSON.
            /// </summary>
            public string path { get; set; } = "Logs/.log";
            public RollingInterval rollingInterval { get; set; } = RollingInterval.Day;
            public string outputTemplate { get; set; } = "[{Timestamp:HH:mm:ss.fff}] {Level:u3} - {Message}{NewLine}{Exception}";
            public bool shared { get; set; } = true;
        }
        private class ConsoleSinkSettings
        {
            public string outputTemplate { get; set; } = "[{Timestamp:HH:mm:ss.fff}] {Level:u3} - {Message}{NewLine}{Exception}";
        }

        private class LoggingLevel
        {
            /// <summary>
            /// Error is used when appsettings.json gives no default level, and this also caps the
            /// console sink.
            /// </summary>
            public LogEventLevel MinimumLevel { get; set; } = LogEventLevel.Error;
            public List<OverrideLevel> Override { get; set; } = new List<OverrideLevel>();
        }
        private class OverrideLevel
        {
            public string NameSpace { get; set; } = string.Empty;
            public LogEventLevel Level { get; set; } = LogEventLevel.Error;
        }
    }
}
