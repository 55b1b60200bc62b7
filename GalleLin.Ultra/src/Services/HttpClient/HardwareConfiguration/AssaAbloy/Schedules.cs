/*
 * Adds, lists, updates and deletes schedules on the operator's server under
 * WebServices/Hardware/AssaAbloy/Schedules. It also offers a check that returns server text
 * describing what a delete would affect. CheckForDelete and Delete are separate requests, and
 * Delete runs whether or not the check was made first. Cancellation yields int.MaxValue, an empty
 * string, an empty sequence or plain completion, depending on the method. Other errors are logged
 * and rethrown.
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
/// Client for the schedules route, plus a pre-delete check.
/// </summary>
public class Schedules : ISchedules {
  private readonly ILoggerAdapter<Schedules> logger;
  private readonly IHttpClient client;
  private readonly GlobalData globalData;

  public Schedules(ILoggerAdapter<Schedules> logger, IHttpClient client, GlobalData globalData) {
    this.logger = logger;
    this.client = client;
    this.globalData = globalData;
  }

  /// <inheritdoc />
  public async Task<int> Add(AssaAbloySchedule Schedule, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({Schedule.ToJson()})");
      // The reply is read as the new schedule's ID. The door client returns 0 on cancellation
      // instead, so code handling both must test each type's marker separately.
      return await this.client.Post<int>(this.globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Schedules",
        Schedule, null, token);
    }
    catch (OperationCanceledException) {
      // int.MaxValue is the cancelled-call sentinel in place of a new ID.
      return int.MaxValue;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({Schedule.ToJson()})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task<string> CheckForDelete(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({ID})");
      // Escaped backslash-r and backslash-n sequences in the reply become real line breaks, so a
      // reply reading Door A, backslash, n, Door B comes back as two lines. ConfigureAwait(false)
      // lets the Replace calls run off the caller's context. A null reply would throw on Replace,
      // and the general catch logs and rethrows that.
      return (await this.client
          .Get<string>(this.globalData.Operator.ServerUrl,
            $"WebServices/Hardware/AssaAbloy/Schedules/{ID}/CheckForDelete", null, token).ConfigureAwait(false)).Replace("\\r", "\r")
        .Replace("\\n", "\n");
    }
    catch (OperationCanceledException) {
      // An empty string here means the call was cancelled, not that the check found nothing.
      return string.Empty;
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({ID})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task Delete(int ID, CancellationToken token = default) {
    try {
      logger.LogInformation($"{this.GetFullName()}({ID})");
      // ID 5 targets the route Schedules/5. A cancelled delete completes silently, so the caller
      // cannot tell it from success without checking its token.
      await this.client.Delete(this.globalData.Operator.ServerUrl,
        $"WebServices/Hardware/AssaAbloy/Schedules/{ID}", null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"{this.GetFullName()}({ID})");
      throw;
    }
  }

  /// <inheritdoc />
  public async Task<IEnumerable<AssaAbloySchedule>> GetList(CancellationToken token = default) {
    try {
      logger.LogInformation(this.GetFullName());
      return await this.client.Get<IEnumerable<AssaAbloySchedule>>(this.globalData.Operator.ServerUrl,
        "WebServices/Hardware/AssaAbloy/Schedules", null, token);
    }
    catch (OperationCanceledException) {
      // A cancelled list returns an empty sequence, never null.
      return Array.Empty<AssaAbloySchedule>().AsEnumerable();
    }
    catch (Exception ex) {
      this.logger.LogError(ex, this.GetFullName());
      throw;
    }
  }

  /// <inheritdoc />
  public async Task Update(AssaAbloySchedule Schedule, CancellationToken token = default) {
    try {
      logger.LogInformation($"this.GetFullName({Schedule.ToJson()})");
      // The whole schedule is sent by PUT to the collection route with no ID in the path.
      // Cancellation returns normally, so the update may not have reached the server.
      await this.client.Put(this.globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Schedules",
        Schedule, null, token);
    }
    catch (OperationCanceledException) {
    }
    catch (Exception ex) {
      this.logger.LogError(ex, $"this.GetFullName({Schedule.ToJson()})");
      throw;
    }
  }
}
