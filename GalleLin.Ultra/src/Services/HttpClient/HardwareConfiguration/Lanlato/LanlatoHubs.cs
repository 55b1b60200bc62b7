/*
 * Client for the server's wireless lock hub routes. Each method logs and then issues one request
 * through IHttpClient against the Hubs route on the operator's server URL, returning the client's
 * task unawaited. Delete and GetList turn a caught OperationCanceledException into a completed
 * task or an empty list. Add and Update have no such handler, so a cancellation caught there is
 * logged and rethrown like any other exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Lanlato;

/// <summary>
/// Client for wireless lock hubs: list, add, update and delete.
/// </summary>
public class LanlatoHubs : ILanlatoHubs {
  /// <summary>
  /// Shared base route: list, add and update use it as is, and delete appends the hub ID.
  /// </summary>
  private const string Route = "WebServices/Hardware/Lanlato/Hubs";
  private readonly ILoggerAdapter<LanlatoHubs> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public LanlatoHubs(ILoggerAdapter<LanlatoHubs> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  public Task Delete(int id, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({id})");
      // The id is appended to the route, so id 3 gives WebServices/Hardware/Lanlato/Hubs/3.
      return this.client.Delete(this.globalData.Operator.ServerUrl, $"{LanlatoHubs.Route}/{id}", null, token);
    }
    catch (OperationCanceledException) {
      return Task.CompletedTask;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({id})");
      throw;
    }
  }

  public Task<IEnumerable<LanlatoHub>> GetList(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      // Because the task is not awaited, only exceptions raised before it is returned land in
      // these catch blocks.
      return this.client.Get<IEnumerable<LanlatoHub>>(this.globalData.Operator.ServerUrl, LanlatoHubs.Route, null, token);
    }
    catch (OperationCanceledException) {
      return Task.FromResult(Array.Empty<LanlatoHub>().AsEnumerable());
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// POSTs the new item; the server answers with its ID.
  /// </summary>
  public Task<int> Add(LanlatoHub hub, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({hub.ToJson()})");
      // Add posts and Update puts to the same base route; here the response body is read as an
      // int.
      return this.client.Post<int>(this.globalData.Operator.ServerUrl, LanlatoHubs.Route, hub, null, token);
    }
    catch (Exception ex) {
      // The error entry carries only the method name, not the hub JSON logged on entry.
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// PUTs the whole item.
  /// </summary>
  public Task Update(LanlatoHub hub, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({hub.ToJson()})");
      return this.client.Put(this.globalData.Operator.ServerUrl, LanlatoHubs.Route, hub, null, token);
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }
}
