/*
 * Wraps the two calls to the threat-level events web service. GetList reads the trigger list with
 * a GET, and Update writes it back with a PUT; both go to the operator's server URL held in the
 * shared GlobalData. Each method logs the call, starts the request and returns its task. If
 * cancellation is thrown while the request is starting, GetList gives an empty result and Update a
 * completed task; other exceptions are logged and rethrown.
 */
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

/// <summary>
/// Client for the events that trigger threat levels; tasks are returned unawaited, so later
/// failures bypass the error log here.
/// </summary>
public class ThreatLevelEventTriggers : Interfaces.ServerClient.SystemAdministration.IThreatLevelEventTriggers
{
    private readonly ILoggerAdapter<ThreatLevelEventTriggers> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    /// <summary>
    /// Operator.ServerUrl is read on every call rather than copied in the constructor, so each
    /// request uses the URL the operator holds at that moment.
    /// </summary>
    private readonly GlobalData globalData;

    public ThreatLevelEventTriggers(ILoggerAdapter<ThreatLevelEventTriggers> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<ThreatLevelEventTrigger>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<ThreatLevelEventTrigger>>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Events", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // This empty list cannot be told apart from a server that has no triggers.
            return Task.FromResult(Enumerable.Empty<ThreatLevelEventTrigger>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    public Task Update(IEnumerable<ThreatLevelEventTrigger> triggers, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({triggers.ToJson()})");

            // The full trigger collection goes in one PUT, so callers should pass every trigger
            // they want kept, not only the changed ones.
            return client.Put(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Events", triggers, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // Callers awaiting this cannot tell a cancelled update from a finished one.
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            // The payload is logged again with the error, so the failing request can be matched to
            // its earlier information entry.
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Update))}({triggers.ToJson()})");
            throw;
        }
    }
}
