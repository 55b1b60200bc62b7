using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Lanlato;

/// <summary>
/// Reads and saves the single wireless lock configuration object at a fixed route, and starts
/// the synchronization.
/// </summary>
public class LanlatoConfiguration : ILanlatoConfiguration {
  private const string Route = "WebServices/Hardware/Lanlato/Configuration";
  private readonly ILoggerAdapter<LanlatoConfiguration> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public LanlatoConfiguration(ILoggerAdapter<LanlatoConfiguration> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  /// <summary>
  /// The fully qualified type name is needed because this class shares the name LanlatoConfiguration
  /// with the model it returns.
  /// </summary>
  public Task<ClientCommon.WebServiceModels.Lanlato.LanlatoConfiguration> Get(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      return this.client.Get<ClientCommon.WebServiceModels.Lanlato.LanlatoConfiguration>(
        this.globalData.Operator.ServerUrl,
        LanlatoConfiguration.Route, null, token);
    }
    catch (OperationCanceledException) {
      // On cancellation the caller gets a freshly constructed, default configuration rather than
      // null. It can't be told apart from a real one by type alone.
      return Task.FromResult(new ClientCommon.WebServiceModels.Lanlato.LanlatoConfiguration());
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// PUTs the whole item.
  /// </summary>
  public Task Update(ClientCommon.WebServiceModels.Lanlato.LanlatoConfiguration config, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({config.ToJson()})");
      return this.client.Put(this.globalData.Operator.ServerUrl, LanlatoConfiguration.Route, config, null, token);
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// Asks the server to synchronize the locks with the saved configuration (POST, no body).
  /// </summary>
  public Task Synchronize(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      return this.client.Post(this.globalData.Operator.ServerUrl, "WebServices/Hardware/Lanlato/Synchronize", null, null, token);
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }
}
