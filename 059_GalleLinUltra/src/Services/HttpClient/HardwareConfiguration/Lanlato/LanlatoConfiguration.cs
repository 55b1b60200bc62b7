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
/// Reads the single wireless lock configuration object from a fixed route.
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
}
