/*
 * Reads and writes the card-expiration event settings on the operator's server through the shared
 * HTTP client, using GET and PUT on the same WebServices/EventsForCardsExpiration path. Both
 * methods read the server address from globalData.Operator at each call, so the operator must be
 * set before either runs. Each returns the client's task directly, so failures that happen after
 * the request starts reach the caller unlogged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

/// <summary>
/// Client for the events that are raised when cards expire. Neither log line includes the settings
/// payload.
/// </summary>
public class EventsForCardsExpiration : IEventsForCardsExpiration
{
    private readonly ILoggerAdapter<EventsForCardsExpiration> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public EventsForCardsExpiration(ILoggerAdapter<EventsForCardsExpiration> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    
    /// <summary>
    /// Unawaited like Save, so only synchronous cancellation returns the new empty settings object.
    /// </summary>
    public Task<EventsForCardsExpirationSettings> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<EventsForCardsExpirationSettings>(
                globalData.Operator.ServerUrl,
                "WebServices/EventsForCardsExpiration",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<EventsForCardsExpirationSettings>(new EventsForCardsExpirationSettings());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            // Only synchronous failures get here, such as a null Operator; the rethrow keeps the
            // original stack trace after logging.
            throw;
        }
    }

    public Task Save(EventsForCardsExpirationSettings events, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/EventsForCardsExpiration",
                events,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // If the client throws cancellation before handing back a task, Save reports
            // completion rather than failure; later cancellation still faults the returned task.
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            throw;
        }
    }
}
