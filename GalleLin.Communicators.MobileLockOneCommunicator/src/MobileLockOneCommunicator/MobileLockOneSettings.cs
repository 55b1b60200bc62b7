/*
 * Holds one shared settings object that StartAsync fills with the configuration, service provider
 * and database name. The log getters parse configuration values on every read and fall back to
 * fixed defaults when a value is missing or does not parse.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Serilog.Events;
using System;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
  internal class MobileLockOneSettings
  {
    public IConfiguration Configuration { get; set; }
    public IServiceProvider ServiceProvider { get; set; }
    public string DatabaseName { get; internal set; }

    private static MobileLockOneSettings _default = new MobileLockOneSettings();

    private MobileLockOneSettings()
    {
    }

    public static MobileLockOneSettings Default{get{ return _default; }}

    public LogLevel LogLevel
    {
      get
      {
        // LogLevel and LogEventLevel read the same key into different enums, so "Warning" parses
        // for both, while "Trace" parses only here and "Verbose" only in LogEventLevel, which then
        // falls back to Error.
        if (!Enum.TryParse<LogLevel>(Configuration["LogLevel"], out LogLevel logLevel)) logLevel = LogLevel.Error;
        return logLevel;
      }
    }

    public LogEventLevel LogEventLevel
    {
      get
      {
        if (!Enum.TryParse<LogEventLevel>(Configuration["LogLevel"], out LogEventLevel logLevel)) logLevel = LogEventLevel.Error;
        return logLevel;
      }
    }

    public int LogFileArchiveEntriesCount
    {
      get
      {
        // A missing or non-numeric entry gives 30.
        if (!int.TryParse(Configuration["LogFileArchiveEntriesCount"], out var value)) value = 30;
        return value;
      }
    }
  }
}
