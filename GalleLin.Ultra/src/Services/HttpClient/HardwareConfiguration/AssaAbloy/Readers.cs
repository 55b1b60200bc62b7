/*
 * Lists, updates and deletes readers on the operator's server under
 * WebServices/Hardware/AssaAbloy/Readers. Every method logs its call and reads the server address
 * from the shared global data at call time. A cancellation becomes a quiet result: an empty list
 * or plain completion. Any other failure is logged with the same text and rethrown unchanged by
 * throw;.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.AssaAbloy;

/// <summary>
/// Client for the lock readers route. It has no Add method, so readers are only listed, updated or
/// deleted from here.
/// </summary>
public class Readers : IReaders {
  private readonly ILoggerAdapter<Readers> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public Readers(ILoggerAdapter<Readers> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  /// <inheritdoc />
  public async Task Delete(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({ID})");
      // Reader ID 4 becomes the route Readers/4. Cancellation here, including
      // TaskCanceledException, which derives from OperationCanceledException, is swallowed, so the
      // delete looks finished to the caller.
      await this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/AssaAbloy/Readers/{ID}", null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({ID})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task<IEnumerable<AssaAbloyReader>> GetList(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      // The sequence comes straight from the client's deserialized reply and is not copied or
      // filtered here.
      return await this.client.Get<IEnumerable<AssaAbloyReader>>(this.globalData.Operator.ServerUrl,
        "WebServices/Hardware/AssaAbloy/Readers", null, token);
    }
    catch (OperationCanceledException) {
      // A cancelled list gives an empty sequence rather than null.
      return Array.Empty<AssaAbloyReader>().AsEnumerable();
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <inheritdoc />
  public async Task Update(AssaAbloyReader Reader, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({Reader.ToJson()})");
      // The whole reader is sent by PUT with no ID in the path, and a cancelled update returns
      // normally just like a completed one.
      await this.client.Put(this.globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Readers", Reader, null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({Reader.ToJson()})");
      throw;
    }
  }
}
