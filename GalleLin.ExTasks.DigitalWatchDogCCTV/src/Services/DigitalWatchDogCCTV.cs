/*
 * Synchronizes the CCTV camera rows of a customer database with the camera list of a Digital
 * Watchdog server. Start stores the database name, and a CameraSynchronization command sent to
 * ExecuteExTaskCommand launches CameraSynchronization without awaiting it; a flag checked under a
 * lock lets only one run proceed at a time. Each run reads the server address, credentials, tenant
 * and active flag from CCTV settings, calls /api/getTime for the time zone offset and
 * /ec2/getCamerasEx for the cameras, then inserts cameras with unknown ids, rewrites the stored
 * JSON of matched ones and deletes rows whose id the server no longer lists. Stop cancels a shared
 * token that the database and HTTP calls and the loops check.
 */
using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.DigitalWatchDogCCTV.Model;
using GalleLin.ExTasks.DigitalWatchDogCommon;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV.Services;

public class DigitalWatchDogCCTV : IExTaskModule
{
  private readonly ILoggerAdapter<DigitalWatchDogCCTV> logger;
  private readonly IServiceScopeFactory scopeFactory;
  /// <summary>
  /// Shared by every run and never recreated, so after Stop the token stays cancelled for any later
  /// run.
  /// </summary>
  private readonly CancellationTokenSource cancelTokenSource;
  private int CustomerID;
  private string DatabaseName;
  private IModulesHolder ModulesHolder;
  /// <summary>
  /// True while a synchronization run is in progress; read and written only under lock(this).
  /// </summary>
  private bool taskStarted;

  public DigitalWatchDogCCTV(ILoggerAdapter<DigitalWatchDogCCTV> logger, IServiceScopeFactory scopeFactory)
  {
    this.logger = logger;
    this.scopeFactory = scopeFactory;
    cancelTokenSource = new CancellationTokenSource();
  }

  public Task<string> ExecuteExTaskCommand(GalleLin.Common.ExTaskCommand command)
  {
    logger.LogInformation($"{Helpers.GetFullName(this, "ExecuteExTaskCommand")} Command received: {command}");
    // The run is started without being awaited, so the empty string is returned at once and does
    // not reflect how the run ends.
    if (command.CommandID == Common.ExTaskCommandType.CameraSynchronization)
      CameraSynchronization().ConfigureAwait(false);
    return Task.FromResult<string>(string.Empty);
  }

  /// <summary>
  /// Must be called before a synchronization command, because CameraSynchronization returns at once
  /// while DatabaseName is empty.
  /// </summary>
  public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
  {
    this.CustomerID = CustomerID;
    this.DatabaseName = DatabaseName;
    this.ModulesHolder = ModulesHolder;
    return Task.CompletedTask;
  }

  public Task Stop()
  {
    // Only signals the token; a run in progress stops at its next cancellation check or
    // cancellable call.
    cancelTokenSource.Cancel();
    return Task.CompletedTask;
  }

  private async Task CameraSynchronization()
  {
    logger.LogInformation(Helpers.GetMethodFullName(this, "CameraSynchronization"));
    // Checking and setting the flag inside one lock means a command arriving during a run returns
    // instead of starting a parallel run.
    lock (this)
    {
      if (taskStarted || string.IsNullOrEmpty(DatabaseName))
        return;
      taskStarted = true;
    }
    string Address = string.Empty;
    string Login = string.Empty;
    string Password = string.Empty;
    int TenantID = 0;
    try
    {
      using (AsyncServiceScope scope = scopeFactory.CreateAsyncScope())
      {
        IMillenniumNet millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
        // The scoped connection is pointed at this customer's database before it is opened.
        millenniumNet.ChangeDatabase(DatabaseName);
        await millenniumNet.OpenAsync().ConfigureAwait(false);
        IMillenniumNet millenniumContext = millenniumNet;
        CancellationToken cancel = cancelTokenSource.Token;
        // The address, credentials, tenant and active flag are then picked out of this one list by
        // setting name.
        IList<CCTVSetting> source = await millenniumContext.CCTVSettings_GetListAsync((Common.CCTVOption?) null, cancel).ConfigureAwait(false);
        // A missing setting gives an empty string rather than null.
        Address = source.FirstOrDefault<CCTVSetting>((Func<CCTVSetting, bool>) (x => x.Name == Common.CCTVOption.DigitalWatchDog_Address))?.Value ?? string.Empty;
        Login = source.FirstOrDefault<CCTVSetting>((Func<CCTVSetting, bool>) (x => x.Name == Common.CCTVOption.DigitalWatchDog_Login))?.Value ?? string.Empty;
        Password = source.FirstOrDefault<CCTVSetting>((Func<CCTVSetting, bool>) (x => x.Name == Common.CCTVOption.DigitalWatchDog_Password))?.Value ?? string.Empty;
        // The tenant id text is converted with 0 given as the default.
        TenantID = Converter.ToInt32(source.FirstOrDefault<CCTVSetting>((Func<CCTVSetting, bool>) (x => x.Name == Common.CCTVOption.SelectedTenantId))?.Value, 0);
        if (string.IsNullOrEmpty(Address))
        {
          logger.LogError(Helpers.GetFullName(this, "CameraSynchronization") + ". Digital Watchdog CCTV not configured");
          return;
        }
        // The active flag is converted with true as the default; when it converts to false the run
        // ends quietly.
        if (!Converter.ToBoolean(source.FirstOrDefault<CCTVSetting>((Func<CCTVSetting, bool>) (x => x.Name == Common.CCTVOption.DigitalWatchdogCctvIsActive))?.Value, true))
          return;
        // A tenant id the database does not return is replaced by 0, which AddNewCamerasAsync then
        // stores on new rows.
        if ((await millenniumContext.Tenants_GetListAsync(new int?(TenantID), null, this.cancelTokenSource.Token).ConfigureAwait(false)).Count == 0)
          TenantID = 0;
        IHttpClient httpClient = scope.ServiceProvider.GetService<IHttpClient>();
        HttpClientNameHelper httpClientNameHelper = scope.ServiceProvider.GetService<HttpClientNameHelper>();
        httpClient.ClientName = httpClientNameHelper.GetHttpClientName(new WebServerSettings()
        {
          Url = Address,
          Login = Login,
          Password = Password
        });
        // A null response and a non-empty errorString both become ExecutionException, which the
        // general catch logs, ending the run before any camera row is touched.
        getTime result = await httpClient.Get<getTime>(Address, "/api/getTime", (IDictionary<string, string>) null, cancelTokenSource.Token, 100);
        if (result == null)
          throw new Common.ExecutionException("/api/getTime return empty response", true);
        if (!string.IsNullOrEmpty(result.errorString))
          throw new Common.ExecutionException(result.errorString, true);
        // Converted with 0 as the default and written into each camera's stored JSON by both the
        // add and the update step.
        long timeOffset = Converter.ToInt64(result.reply.timeZoneOffset, 0L);
        getCamerasEx[] cameras = await httpClient.Get<getCamerasEx[]>(Address, "/ec2/getCamerasEx", (IDictionary<string, string>) null, cancelTokenSource.Token, 100).ConfigureAwait(false);
        // Each row's Extra JSON is deserialized into a Camera so its Id can be matched against
        // server ids; the Select is lazy, so this parsing repeats each time exists is enumerated.
        IEnumerable<SyncCamera> exists = (await millenniumContext.CCTVCameras_GetListAsync(null, null, new Common.CCTVType?(Common.CCTVType.DigitalWatchDog), this.cancelTokenSource.Token).ConfigureAwait(false)).Select<CCTVCamera, SyncCamera>((Func<CCTVCamera, SyncCamera>) (x => new SyncCamera(JsonConvert.DeserializeObject<GalleLin.ExTasks.DigitalWatchDogCommon.Camera>(x.Extra), x)));
        // Add, update and delete all work from the rows read above, so rows inserted here are
        // neither updated nor deleted in the same run.
        await this.AddNewCamerasAsync(millenniumContext, TenantID, cameras, exists, timeOffset).ConfigureAwait(false);
        await this.UpdateCamerasAsync(millenniumContext, cameras, exists, timeOffset).ConfigureAwait(false);
        // Rows whose stored id is absent from the server list are deleted; a cancellation between
        // deletes ends the run with the rest kept.
        foreach (SyncCamera syncCamera in exists.Where<SyncCamera>((Func<SyncCamera, bool>) (x => !((IEnumerable<getCamerasEx>) cameras).Any<getCamerasEx>((Func<getCamerasEx, bool>) (y => y.id == x.DwCamera.Id)))))
        {
          if (this.cancelTokenSource.IsCancellationRequested)
            return;
          await millenniumContext.CCTVCameras_DeleteAsync(syncCamera.DbCamera.ID, this.cancelTokenSource.Token).ConfigureAwait(false);
        }
      }
    }
    catch (OperationCanceledException)
    {
      // Cancellation ends the run without logging an error.
      return;
    }
    catch (Exception ex)
    {
      logger.LogError(ex, "CameraSynchronization error.");
    }
    finally
    {
      // Clearing the flag in finally lets a later command start a run, also after an early return
      // or an error.
      lock (this)
        taskStarted = false;
    }
  }

  /// <summary>
  /// Rewrites the Extra JSON of each stored row whose camera id the server still reports, using the
  /// server's current name and url and the fetched offset; the row's own Name and TenantID stay
  /// unchanged.
  /// </summary>
  private async Task UpdateCamerasAsync(
    IMillenniumNet millenniumContext,
    getCamerasEx[] cameras,
    IEnumerable<SyncCamera> exists,
    long timeOffset)
  {
    try
    {
      foreach (var data in exists.Join((IEnumerable<getCamerasEx>) cameras, e => e.DwCamera.Id, c => c.id, (e, c) => new
      {
        exist = e,
        NewData = c
      }))
      {
        // Cancellation stops the loop quietly with the remaining rows unchanged; the caller's
        // delete step then checks cancellation itself.
        if (this.cancelTokenSource.IsCancellationRequested)
          break;
        CCTVCamera dbCamera = data.exist.DbCamera;
        Camera camera = new Camera()
        {
          Id = data.NewData.id,
          Name = data.NewData.name,
          IPAddress = data.NewData.url,
          TimeZoneOffset = timeOffset
        };
        dbCamera.Extra = JsonConvert.SerializeObject((object) camera);
        await millenniumContext.CCTVCameras_UpdateAsync(dbCamera, this.cancelTokenSource.Token).ConfigureAwait(false);
      }
    }
    catch
    {
      // Rethrows unchanged, so CameraSynchronization's handlers decide between silent cancellation
      // and logging.
      throw;
    }
  }

  /// <summary>
  /// Inserts a row for each server camera whose id matches no stored row, with the given tenant and
  /// a name made unique among the stored Digital Watchdog camera names.
  /// </summary>
  private async Task AddNewCamerasAsync(
    IMillenniumNet millenniumContext,
    int TenantID,
    getCamerasEx[] cameras,
    IEnumerable<SyncCamera> exists,
    long timeOffset)
  {
    try
    {
      // GetUniqueName appends each chosen name to this list, so two new cameras with the same
      // server name still get distinct row names.
      List<string> existsName = (await millenniumContext.CCTVCameras_GetListAsync(null, null, new Common.CCTVType?(Common.CCTVType.DigitalWatchDog), this.cancelTokenSource.Token).ConfigureAwait(false)).Select<CCTVCamera, string>((Func<CCTVCamera, string>) (x => x.Name)).ToList<string>();
      getCamerasEx[] array = ((IEnumerable<getCamerasEx>) cameras).Where<getCamerasEx>((Func<getCamerasEx, bool>) (x => !exists.Any<SyncCamera>((Func<SyncCamera, bool>) (y => y.DwCamera.Id == x.id)))).ToArray<getCamerasEx>();
      foreach (getCamerasEx doCamera in array)
      {
        if (this.cancelTokenSource.IsCancellationRequested)
          break;
        Camera dwCamera = new Camera()
        {
          Id = doCamera.id,
          Name = doCamera.name,
          IPAddress = doCamera.url,
          TimeZoneOffset = timeOffset
        };
        CCTVCamera dbCamera = new CCTVCamera()
        {
          CCTVType = Common.CCTVType.DigitalWatchDog,
          TenantID = TenantID,
          Name = this.GetUniqueName(doCamera.name, existsName),
          Extra = JsonConvert.SerializeObject((object) dwCamera)
        };
        await millenniumContext.CCTVCameras_AddAsync(dbCamera, this.cancelTokenSource.Token).ConfigureAwait(false);
      }
    }
    catch
    {
      throw;
    }
  }

  /// <summary>
  /// Returns Name if Exists lacks it, else Name with _0, _1 and so on appended, and records the
  /// result in Exists; with Lobby and Lobby_0 taken, the tries are Lobby, Lobby_0, Lobby_1, giving
  /// Lobby_1.
  /// </summary>
  private string GetUniqueName(string Name, List<string> Exists)
  {
    // A null or blank name is replaced so each row gets a non-empty name.
    if (string.IsNullOrWhiteSpace(Name))
      Name = "Empty Name";
    string uniqueName;
    string suffix = "";
    int counter = 0;
    bool found;
    do
    {
      uniqueName = Name + suffix;
      // Only Name is cut, never the suffix: a 60-character name with suffix _0 keeps its first 48
      // characters plus _0, giving 50.
      if (uniqueName.Length > 50)
        uniqueName = Name.Substring(0, 50 - suffix.Length) + suffix;
      found = Exists.Contains(uniqueName);
      // The next suffix is built after the check, so the first try has no suffix and the second
      // uses _0.
      suffix = "_" + counter.ToString();
      ++counter;
    }
    while (found);
    Exists.Add(uniqueName);
    return uniqueName;
  }

  /// <summary>
  /// Hardware event messages are accepted and ignored by this module.
  /// </summary>
  public Task ProcessEventMessage(HardwareEventMessage message)
  {
    return Task.CompletedTask;
  }
}
