/*
 * Sends requests for acknowledgement templates to the server's
 * WebServices/AcknowledgementTemplates routes through the injected IHttpClient: list, create,
 * update, delete check and delete. Every method reads the base address from
 * globalData.Operator.ServerUrl when it runs, so an operator with a server URL must be set before
 * any call. Each call is logged at information level first. A cancelled token is caught and turned
 * into a neutral result, while any other exception is logged with the same message and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

namespace GalleLin.Ultra.Services.HttpClient.AlarmEventDefinition;

public class AcknowledgementTemplates(
    ILoggerAdapter<AcknowledgementTemplates> logger,
    IHttpClient client,
    GlobalData globalData
    ) : IAcknowledgementTemplates
{
    private readonly ILoggerAdapter<AcknowledgementTemplates> logger = logger;
    private readonly IHttpClient client = client;
    private readonly GlobalData globalData = globalData;

    /// <summary>
    /// Fetches all templates with a GET on the collection route. If the token is cancelled, the
    /// caller gets a new empty list instead of an exception.
    /// </summary>
    public async Task<IEnumerable<AcknowledgementTemplate>> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());

            return await this.client.Get<IEnumerable<AcknowledgementTemplate>>(this.globalData.Operator.ServerUrl, $"WebServices/AcknowledgementTemplates", cancellationToken: token); ;
        }
        catch (OperationCanceledException)
        {
            return new List<AcknowledgementTemplate>();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    /// <summary>
    /// Posts the template and returns the object the server sends back. On cancellation it returns
    /// the template that was passed in, unchanged.
    /// </summary>
    public async Task<AcknowledgementTemplate> Add(AcknowledgementTemplate template, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({template.ToJson()})");

            return await this.client.Post<AcknowledgementTemplate>(this.globalData.Operator.ServerUrl, $"WebServices/AcknowledgementTemplates", template, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return template;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({template.ToJson()})");
            throw;
        }
    }

    /// <summary>
    /// Sends the whole template with PUT to the collection route, not to an ID route. Cancellation
    /// is swallowed, so the task completes normally.
    /// </summary>
    public async Task Update(AcknowledgementTemplate template, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({template.ToJson()})");

            await this.client.Put(this.globalData.Operator.ServerUrl, $"WebServices/AcknowledgementTemplates", template, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({template.ToJson()})");
            throw;
        }
    }

    public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");

            // The reply text holds escaped line breaks, which are turned into real ones. For
            // example, the characters backslash and n between "A" and "B" become A, a newline,
            // then B. Carriage returns are replaced before line feeds.
            return (await this.client.Get<string>(this.globalData.Operator.ServerUrl, $"WebServices/AcknowledgementTemplates/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n","\n");
        }
        catch (OperationCanceledException)
        {
            // A cancelled check gives callers an empty string rather than an exception.
            return String.Empty;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({ID})");
            throw;
        }
    }

    public async Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");

            // Removes one template by putting its ID in the route path. Cancellation is swallowed
            // here just as in Update.
            await this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/AcknowledgementTemplates/{ID}", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({ID})");
            throw;
        }
    }
}
