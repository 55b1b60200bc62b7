/*
 * Posts a configured XML notification to an HTTP server when an incoming hardware event matches an
 * entry in the customer's configuration. Start launches a background Run that loads the
 * configuration and then watches the file, reloading it on change or rename. The loaded
 * CustomerConfig is replaced under a writer lock and read under reader locks during event
 * handling. ProcessEventMessage finds the matching XML file and starts SendNotification without
 * awaiting it. SendNotification stamps an identifier and sent time into the document and posts it
 * to the configured URL through a named client. Stop detaches and disposes the watcher.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using System;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using GalleLin.ExTasks.RaveNotification.Interfaces;
using GalleLin.ExTasks.RaveNotification.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using System.Threading;

namespace GalleLin.ExTasks.RaveNotification.Services;

public class RaveNotification : IExTaskModule
{
  private int CustomerID;
  private IModulesHolder ModulesHolder;
  /// <summary>
  /// Created in Run and disposed and set to null in Stop.
  /// </summary>
  private ModifiedFileSystemWatcher fileConfigurationWatcher;
  /// <summary>
  /// Null until the first load finishes, so events that arrive earlier match nothing.
  /// </summary>
  private CustomerConfig customerConfig;
  private readonly GalleLin.Common.Interfaces.ILoggerAdapter<RaveNotification> logger;
  private readonly IServiceProvider serviceProvider;
  /// <summary>
  /// Guards customerConfig. Every acquire passes -1, which waits without a timeout.
  /// </summary>
  private readonly ReaderWriterLock locker;

  public RaveNotification(GalleLin.Common.Interfaces.ILoggerAdapter<RaveNotification> logger, IServiceProvider serviceProvider)
  {
    this.logger = logger;
    this.serviceProvider = serviceProvider;
    this.locker = new ReaderWriterLock();
  }

  public Task<string> ExecuteExTaskCommand(ExTaskCommand command) => Task.FromResult<string>(string.Empty);

  public Task ProcessEventMessage(GalleLin.Common.HardwareEventMessage message)
  {
    string str = (string) null;
    this.locker.AcquireReaderLock(-1);
    CustomerConfig customerConfig = this.customerConfig;
    // All four fields must be equal to match. When entries are duplicated, the first match
    // supplies the file. ValueID is converted with Convert.ToInt32 before it is compared.
    str = customerConfig?.Events?.FirstOrDefault<Event>((Func<Event, bool>) (e =>
      e.ObjectType == (int) message.ObjectTypeID
      && e.ObjectID == message.ObjectID
      && e.EventCategoryID == (int) message.StateValueID.StateID
      && e.EventTypeID == Convert.ToInt32((object) message.StateValueID.ValueID)))?.FileName;
    this.locker.ReleaseReaderLock();
    if (str != null)
      this.SendNotification(message, str);
    return Task.CompletedTask;
  }

  private async Task SendNotification(GalleLin.Common.HardwareEventMessage message, string fileName)
  {
    try
    {
      // A new scope for each notification gives fresh transient instances of the HTTP client and
      // its helpers.
      using (IServiceScope scope = this.serviceProvider.CreateScope())
      {
        GalleLin.Common.Interfaces.IHttpClient service = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
        HttpClientNameHelper requiredService = scope.ServiceProvider.GetRequiredService<HttpClientNameHelper>();
        this.locker.AcquireReaderLock(-1);
        // The settings are copied under the reader lock so that a reload during the send cannot
        // mix old and new values. The return inside the try still releases the lock through
        // finally.
        WebServerSettings model = new WebServerSettings();
        try
        {
          if (this.customerConfig == null)
          {
            this.logger.LogError(this.GetFullName("SendNotification") + " customerConfig is null");
            return;
          }
          model.Url = this.customerConfig.ServerUrl;
          model.Login = this.customerConfig.UserName;
          model.Password = this.customerConfig.Password;
        }
        finally
        {
          this.locker.ReleaseReaderLock();
        }
        // Because the name encodes the settings, the factory configurator and the authentication
        // helper recover the URL and credentials from it.
        service.ClientName = requiredService.GetHttpClientName(model);
        TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(fileName);
        if (xmlDocument.DocumentElement?["identifier"] != null)
          xmlDocument.DocumentElement["identifier"].InnerXml = DateTime.Now.Ticks.ToString();
        string str = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
        string symbol = offset > TimeSpan.Zero ? "+" : "-";
        // Example: a local offset of +05:30 gives "+" and "05:30", and -03:00 gives "-" and
        // "03:00". Together with the local time, these form the sent value.
        string str1 = $"{Math.Abs(offset.Hours):00}:{Math.Abs(offset.Minutes):00}";
        if (xmlDocument.DocumentElement?["sent"] != null)
          xmlDocument.DocumentElement["sent"].InnerXml = str + symbol + str1;
        StringContent content = new StringContent(xmlDocument.OuterXml, Encoding.UTF8, "text/plain");
        Uri uri = new Uri(model.Url);
        string leftPart = uri.GetLeftPart(UriPartial.Authority);
        string absolutePath = model.Url.Replace(leftPart, string.Empty);
        await service.Post<string>(leftPart, absolutePath, (object) content);
      }
    }
    catch (Exception ex)
    {
      this.logger.LogError(ex, $"{this.GetFullName("SendNotification")}({message.ToJson()}, {fileName})");
    }
  }

  public Task Start(
    int CustomerID,
    string DatabaseName,
    IModulesHolder ModulesHolder)
  {
    this.CustomerID = CustomerID;
    this.ModulesHolder = ModulesHolder;
    // Not awaited, so Start returns before the configuration is loaded.
    Task.Run(new Func<Task>(this.Run));
    return Task.CompletedTask;
  }

  private async Task Run()
  {
    try
    {
      IConfigurationReader requiredService = this.serviceProvider.GetRequiredService<IConfigurationReader>();
      string FileName = requiredService.GetConfigFileName();
      this.fileConfigurationWatcher = new ModifiedFileSystemWatcher(Path.GetDirectoryName(FileName), Path.GetFileName(FileName));
      this.fileConfigurationWatcher.Changed += new FileSystemEventHandler(this.FileConfigurationChanged_Changed);
      this.fileConfigurationWatcher.Renamed += new RenamedEventHandler(this.FileConfigurationChanged_Changed);
      // The first load finishes before events are enabled, so change notifications cannot race the
      // initial read.
      await this.FileConfigurationChanged(FileName);
      this.fileConfigurationWatcher.EnableRaisingEvents = true;
    }
    catch (OperationCanceledException)
    {
    }
    catch (Exception ex)
    {
      this.logger.LogError(ex, this.GetMethodFullName(nameof (Run)));
    }
  }

  private void FileConfigurationChanged_Changed(object sender, FileSystemEventArgs e)
  {
    // The returned task is not awaited, so several reloads can overlap. Whichever reload takes the
    // writer lock last sets the configuration.
    this.FileConfigurationChanged(e.FullPath);
  }

  private async Task FileConfigurationChanged(string filename)
  {
    IConfigurationReader configurationReader = this.serviceProvider.GetRequiredService<IConfigurationReader>();
    // Waits on IFilesHelper.WaitReady for the file before the reader opens it.
    await this.serviceProvider.GetRequiredService<IFilesHelper>().WaitReady(filename).ConfigureAwait(false);
    CustomerConfig config = await configurationReader.ReadConfiguration(filename, this.CustomerID).ConfigureAwait(false);
    // ReadConfiguration always returns an object, so after any load customerConfig is non-null
    // even when the load fails.
    this.locker.AcquireWriterLock(-1);
    this.customerConfig = config;
    this.locker.ReleaseWriterLock();
  }

  public Task Stop()
  {
    // Does nothing if Run never created the watcher. Removing a new delegate works because
    // delegates compare equal by target and method.
    if (this.fileConfigurationWatcher != null)
    {
      this.fileConfigurationWatcher.EnableRaisingEvents = false;
      this.fileConfigurationWatcher.Changed -= new FileSystemEventHandler(this.FileConfigurationChanged_Changed);
      this.fileConfigurationWatcher.Renamed -= new RenamedEventHandler(this.FileConfigurationChanged_Changed);
      this.fileConfigurationWatcher.Dispose();
      this.fileConfigurationWatcher = (ModifiedFileSystemWatcher) null;
    }
    return Task.CompletedTask;
  }
}
