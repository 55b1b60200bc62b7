/*
 * Sends create, list, update and delete requests for mag card field layouts to the operator's
 * server through the shared HTTP client. Each method builds a route under
 * WebServices/Hardware/AssaAbloy/MagCardFields and logs before sending. A cancellation becomes a
 * neutral result: int.MaxValue, an empty sequence, or plain completion. Any other exception is
 * logged and then rethrown with its stack trace kept. The methods share no state beyond the three
 * injected services, so they may be called in any order.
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
/// Client for the mag card field layouts route. Each call logs its name and arguments first. Errors
/// are logged and then rethrown.
/// </summary>
public class MagCardFields : IMagCardFields {
  private readonly ILoggerAdapter<MagCardFields> logger;
  private readonly IHttpClient client;
  /// <summary>
  /// The server address is read from here on every call rather than copied in the constructor, so a
  /// change of operator takes effect on the next request.
  /// </summary>
  private readonly GlobalData globalData;

  public MagCardFields(ILoggerAdapter<MagCardFields> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  /// <inheritdoc />
  public async Task<int> Add(AssaAbloyMagCardField MagCardField, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({MagCardField.ToJson()})");
      // The server's reply is read as an int and handed back as the new record's ID.
      return await this.client.Post<int>(this.globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/MagCardFields", MagCardField, null, token);
    }
    catch (OperationCanceledException) {
      // int.MaxValue stands in for an ID when the call is cancelled, so callers must not treat it
      // as a real record.
      return int.MaxValue;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({MagCardField.ToJson()})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task Delete(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({ID})");
      // The ID goes into the route, so ID 12 deletes
      // WebServices/Hardware/AssaAbloy/MagCardFields/12. A cancelled delete completes as if it had
      // succeeded, so a caller that needs to know must check its own token.
      await this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/Hardware/AssaAbloy/MagCardFields/{ID}", null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({ID})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task<IEnumerable<AssaAbloyMagCardField>> GetList(CancellationToken token = default) {
      try {
        logger.LogInformation(this.GetFullName());
        return await this.client.Get<IEnumerable<AssaAbloyMagCardField>>(this.globalData.Operator.ServerUrl,
          "WebServices/Hardware/AssaAbloy/MagCardFields", null, token);
      }
      catch (OperationCanceledException) {
        // On cancellation the caller gets an empty sequence, never null.
        return Array.Empty<AssaAbloyMagCardField>().AsEnumerable();
      }
      catch (Exception ex) {
        this.logger.LogError(ex, this.GetFullName());
        throw;
      }
  }

  /// <inheritdoc />
  public async Task Update(AssaAbloyMagCardField MagCardField, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({MagCardField.ToJson()})");
      // The PUT goes to the collection route with no ID in the path, and a cancelled update
      // returns exactly like a finished one.
      await this.client.Put(this.globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/MagCardFields",
        MagCardField, null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({MagCardField.ToJson()})");
      throw;
    }
  }
}
