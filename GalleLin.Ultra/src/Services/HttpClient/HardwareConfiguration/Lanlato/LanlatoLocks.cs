/*
 * Client for the server's wireless lock routes, built the same way as the hub client. Every method
 * logs, sends one request through IHttpClient to the Locks route on the operator's server URL, and
 * returns the client's task without awaiting it. Only Delete and GetList map a caught cancellation
 * to a neutral result: a completed task or an empty list. Add and Update log and rethrow
 * everything they catch, cancellation included.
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
/// Client for wireless locks: list, add, update and delete.
/// </summary>
public class LanlatoLocks : ILanlatoLocks {
  /// <summary>
  /// Base route shared by all four methods; Delete adds /{id}.
  /// </summary>
  private const string Route = "WebServices/Hardware/Lanlato/Locks";
  private readonly ILoggerAdapter<LanlatoLocks> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public LanlatoLocks(ILoggerAdapter<LanlatoLocks> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  public Task Delete(int id, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({id})");
      // For example, id 12 targets WebServices/Hardware/Lanlato/Locks/12.
      return this.client.Delete(this.globalData.Operator.ServerUrl, $"{LanlatoLocks.Route}/{id}", null, token);
    }
    catch (OperationCanceledException) {
      return Task.CompletedTask;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({id})");
      throw;
    }
  }

  public Task<IEnumerable<LanlatoLock>> GetList(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      // The server URL is read on each call, so the request follows whatever operator server
      // globalData currently holds.
      return this.client.Get<IEnumerable<LanlatoLock>>(this.globalData.Operator.ServerUrl, LanlatoLocks.Route, null, token);
    }
    catch (OperationCanceledException) {
      return Task.FromResult(Array.Empty<LanlatoLock>().AsEnumerable());
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// POSTs the new item; the server answers with its ID.
  /// </summary>
  public Task<int> Add(LanlatoLock @lock, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({@lock.ToJson()})");
      // The parameter is named @lock because lock is a C# keyword; the verbatim prefix lets it be
      // used as an identifier.
      return this.client.Post<int>(this.globalData.Operator.ServerUrl, LanlatoLocks.Route, @lock, null, token);
    }
    catch (Exception ex) {
      // The error log omits the lock JSON that was written on entry.
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// PUTs the whole item.
  /// </summary>
  public Task Update(LanlatoLock @lock, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({@lock.ToJson()})");
      return this.client.Put(this.globalData.Operator.ServerUrl, LanlatoLocks.Route, @lock, null, token);
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }
}
