/*
 * Loads the notification settings for one customer from a JSON array of CustomerConfig entries.
 * Read and parse failures are logged rather than thrown, and the caller then gets a new
 * CustomerConfig with no events.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using GalleLin.ExTasks.RaveNotification.Interfaces;
using GalleLin.ExTasks.RaveNotification.Models;

namespace GalleLin.ExTasks.RaveNotification.Services;

public class ConfigurationReader : IConfigurationReader
{
  private readonly GalleLin.Common.Interfaces.ILoggerAdapter<ConfigurationReader> logger;

  public ConfigurationReader(GalleLin.Common.Interfaces.ILoggerAdapter<ConfigurationReader> logger)
  {
    this.logger = logger;
  }

  public async Task<CustomerConfig> ReadConfiguration(string FileName, int CustomerID)
  {
    CustomerConfig config = new CustomerConfig();
    try
    {
      // If the file read faults, the continuation only logs it. If deserialization throws inside
      // the continuation, the continuation's task faults, and awaiting it sends the exception to
      // the catch below.
      await File.ReadAllTextAsync(FileName).ContinueWith((Action<Task<string>>) (task =>
      {
        if (task.IsFaulted)
        {
          this.logger.LogError(task.Exception, $"{this.GetMethodFullName("ReadConfiguration")}({FileName}, {CustomerID})");
        }
        else
        {
          // Takes the first entry whose CustomerID matches. A JSON null or no matching entry
          // leaves the default config. With null options, JSON property names must match in case.
          CustomerConfig customerConfig1 = JsonSerializer.Deserialize<IEnumerable<CustomerConfig>>(task.Result, (JsonSerializerOptions) null)?.FirstOrDefault<CustomerConfig>((Func<CustomerConfig, bool>) (c => c.CustomerID == CustomerID));
          if (customerConfig1 == null)
            return;
          // Drops events whose category, type or object type is zero or negative, while ObjectID 0
          // is kept. Where is lazy, so the filter runs each time Events is enumerated.
          customerConfig1.Events = customerConfig1.Events.Where<Event>((Func<Event, bool>) (x => x.EventCategoryID > 0 && x.EventTypeID > 0 && x.ObjectType > 0));
          config = customerConfig1;
        }
      }));
    }
    catch (Exception ex)
    {
      this.logger.LogError(ex, $"{this.GetMethodFullName("ReadConfiguration")}({FileName}, {CustomerID})");
    }
    return config;
  }

  /// <summary>
  /// The file is always RaveNotification.json in the application's base directory.
  /// </summary>
  public string GetConfigFileName() => AppDomain.CurrentDomain.BaseDirectory + "RaveNotification.json";
}
