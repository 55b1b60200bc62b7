/*
 * Fetches one cardholder's access history from the operator's server through the shared HTTP
 * client. It logs each call, logs and rethrows failures, and maps a cancellation raised while
 * starting the request to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.EventMonitor;
using Helpers = GalleLin.Common.Helpers;
public class CardholderAccessHistory : ICardholderAccessHistory
{
    private readonly ILoggerAdapter<CardholderAccessHistory> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    /// <summary>
    /// Supplies Operator.ServerUrl, which is read on every request rather than copied here, so each
    /// call goes to the server URL current at that moment.
    /// </summary>
    private readonly GlobalData globalData;

    public CardholderAccessHistory(ILoggerAdapter<CardholderAccessHistory> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    /// <summary>
    /// Not async: the client's task is handed straight back. The catch blocks therefore see only
    /// exceptions thrown while the request is being started. Failures or cancellation of the
    /// returned task reach the caller unlogged.
    /// </summary>
    public Task<IEnumerable<GalleLin.ClientCommon.WebServiceModels.EventMonitor.CardholderAccessHistory>> GetList(int CardholderID, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));
            // The cardholder ID becomes the last path segment, e.g. 42 gives
            // WebServices/CardholderAccessHistory/42.
            return client.Get<IEnumerable<GalleLin.ClientCommon.WebServiceModels.EventMonitor.CardholderAccessHistory>>(globalData.Operator.ServerUrl, $"WebServices/CardholderAccessHistory/{CardholderID}", null, token);
        }
        catch (OperationCanceledException) { return Task.FromResult(Enumerable.Empty<GalleLin.ClientCommon.WebServiceModels.EventMonitor.CardholderAccessHistory>()); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetList)));
            throw;
        }
    }
}
