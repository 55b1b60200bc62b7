/*
 * Sends requests for alarm acknowledgement messages to the server's WebServices/AlarmAckMessages
 * routes through the injected IHttpClient, with the same five operations used for acknowledgement
 * templates. The server base address comes from globalData.Operator.ServerUrl on every call. Each
 * method logs its name, plus the message JSON or the ID, before sending. Cancellation turns into
 * an empty list, the original message, an empty string or a normal return. Any other exception is
 * logged again with the same text and rethrown.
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

public class AlarmAckMessages(
    ILoggerAdapter<AlarmAckMessages> logger,
    IHttpClient client,
    GlobalData globalData
    ) : IAlarmAckMessages
{
    private readonly ILoggerAdapter<AlarmAckMessages> logger = logger;
    private readonly IHttpClient client = client;
    private readonly GlobalData globalData = globalData;

    /// <summary>
    /// Returns the server's full list from a GET on the collection route, or a new empty list if
    /// the token is cancelled.
    /// </summary>
    public async Task<IEnumerable<AlarmAckMessage>> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());

            return await this.client.Get<IEnumerable<AlarmAckMessage>>(this.globalData.Operator.ServerUrl, $"WebServices/AlarmAckMessages", cancellationToken: token); ;
        }
        catch (OperationCanceledException)
        {
            return new List<AlarmAckMessage>();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public async Task<AlarmAckMessage> Add(AlarmAckMessage message, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({message.ToJson()})");

            // The server's response object is returned, not the argument. Only the cancellation
            // branch below hands back the message as given.
            return await this.client.Post<AlarmAckMessage>(this.globalData.Operator.ServerUrl, $"WebServices/AlarmAckMessages", message, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return message;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({message.ToJson()})");
            throw;
        }
    }

    public async Task Update(AlarmAckMessage message, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({message.ToJson()})");

            // The PUT targets the collection route, and the message body carries the data to
            // update. A cancelled token ends the method quietly.
            await this.client.Put(this.globalData.Operator.ServerUrl, $"WebServices/AlarmAckMessages", message, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({message.ToJson()})");
            throw;
        }
    }

    public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");

            // The CheckForDelete reply for this ID is unescaped so that the literal pairs
            // backslash r and backslash n become real carriage returns and line feeds.
            return (await this.client.Get<string>(this.globalData.Operator.ServerUrl, $"WebServices/AlarmAckMessages/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n","\n");
        }
        catch (OperationCanceledException)
        {
            // An empty string is what callers see when the check is cancelled.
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

            // Deletes by ID in the route path. Cancellation is swallowed, so an awaiting caller
            // cannot tell it apart from success.
            await this.client.Delete(this.globalData.Operator.ServerUrl, $"WebServices/AlarmAckMessages/{ID}", cancellationToken: token);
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
