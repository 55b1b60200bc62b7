/*
 * Wraps the server's CCTV camera web service. Each method logs the call and sends one request
 * through the shared IHttpClient to WebServices/CctvCameras on the operator's server URL, adding
 * /{ID} for a single camera, then hands back the client's task. A caught
 * OperationCanceledException becomes a neutral result: an empty list, null, a completed task, or
 * int.MaxValue from Add. Any other caught exception is logged and rethrown. The class keeps no
 * state beyond its injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using WebCctvCamera = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvCamera;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems;

public class CctvCameras : ICctvCameras {
  private readonly ILoggerAdapter<CctvCameras> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public CctvCameras(ILoggerAdapter<CctvCameras> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  /// <inheritdoc />
  public Task<IEnumerable<CctvCamera>> GetList(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      // The server URL is read from globalData on every call, so a changed operator server applies
      // to the next request. The task is returned without awaiting, so the catch blocks below only
      // see exceptions raised before it is handed back; later failures reach the caller through
      // the task.
      return this.client.Get<IEnumerable<CctvCamera>>(this.globalData.Operator.ServerUrl, "WebServices/CctvCameras", null, token);
    }
    catch (OperationCanceledException) {
      return Task.FromResult(Array.Empty<CctvCamera>().AsEnumerable());
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <summary>
  /// Update and Add send the aliased WebCctvCamera model, not the CctvCamera type that GetList and
  /// Get read back.
  /// </summary>
  public Task Update(WebCctvCamera camera, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({camera.ToJson()})");
      return this.client.Put(this.globalData.Operator.ServerUrl, "WebServices/CctvCameras", camera, null, token);
    }
    catch (OperationCanceledException) {
      return Task.CompletedTask;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({camera.ToJson()})");
      throw;
    }
  }

  public async Task<int> Add(WebCctvCamera camera, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({camera.ToJson()})");
      // Add is the only method here that awaits, so cancellation or failure while the request runs
      // is caught here too. A cancelled add yields int.MaxValue instead of an ID.
      return await this.client.Put<int>(this.globalData.Operator.ServerUrl, "WebServices/CctvCameras", camera, null, token);
    }
    catch (OperationCanceledException) {
      return int.MaxValue;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({camera.ToJson()})");
      throw;
    }
  }

  public Task Delete(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({ID})");
      // The ID is placed in the path, so ID 7 gives WebServices/CctvCameras/7.
      return this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/CctvCameras/{ID}", null, token);
    }
    catch (OperationCanceledException) {
      return Task.CompletedTask;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({ID})");
      throw;
    }
  }

  public Task<CctvCamera?> Get(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      return this.client.Get<CctvCamera?>(this.globalData.Operator.ServerUrl, $"WebServices/CctvCameras/{ID}", null, token);
    }
    catch (OperationCanceledException) {
      return Task.FromResult((CctvCamera?)null);
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }
}
