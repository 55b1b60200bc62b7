/*
 * Loads and saves the list of event colours on the server's WebServices/EventColors endpoint.
 * GetList is async and awaits the request, so its handlers cover the whole round trip. A
 * cancellation at any point yields an empty list, and any other failure is logged and rethrown.
 * Save instead returns the client's PUT task unawaited, so only exceptions thrown while the
 * request is being started are caught there.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class EventColors : IEventColors
{
    private readonly ILoggerAdapter<EventColors> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public EventColors(ILoggerAdapter<EventColors> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    
    public async Task<List<EventColor>> GetList(string SessionID = null, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + SessionID + ")");
            // Stays null unless a non-empty SessionID is given; in that case SessionID is the only
            // entry.
            IDictionary<string, string> parameters = null;
            
            if(!string.IsNullOrEmpty(SessionID))
            {
                parameters = new Dictionary<string, string>
                {
                    {"SessionID", SessionID}
                };
            }

            // ConfigureAwait(false) resumes without the captured context, which is not needed
            // because the result is returned unchanged.
            return await
                client.Get<List<EventColor>>(
                    globalData.Operator.ServerUrl,
                    "WebServices/EventColors",
                    parameters,
                    cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // An empty list rather than null, so callers can iterate the result after a
            // cancellation without checking for null.
            return [];
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + SessionID + ")");
            throw;
        }
    }
 
    public Task Save(IEnumerable<EventColor> colors, CancellationToken token = default)
    {
        try
        {
            // The normal path logs only the method name; the colours are serialized into the log
            // only when an error is logged.
            logger.LogInformation(this.GetFullName() + "()");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/EventColors",
                colors,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<BaseHardwareClass>(new BaseHardwareClass());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + colors.ToJson() + ")");
            throw;
        }
    }
}
