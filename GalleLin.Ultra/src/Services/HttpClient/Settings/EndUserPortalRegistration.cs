/*
 * Reads, stores and sends a single registration record through the server at the operator's
 * ServerUrl. Get and Save return the IHttpClient task directly, so their handlers see only
 * failures raised before that task exists. ProductRegistration awaits its POST and so also handles
 * failures during the request. Every method logs the call first, and any non-cancellation error is
 * logged with the same text and rethrown.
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
/// Client for product registration details kept on the server and sent on from there.
/// </summary>
public class EndUserPortalRegistration : IEndUserPortalRegistration
{
    /// <summary>
    /// Assigned once in the constructor. The server address is read from globalData.Operator on
    /// every call rather than cached.
    /// </summary>
    private readonly ILoggerAdapter<EndUserPortalRegistration> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public EndUserPortalRegistration(ILoggerAdapter<EndUserPortalRegistration> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    
    /// <summary>
    /// A synchronous cancellation yields a new default registration rather than null. Cancellation
    /// during the request still faults the returned task.
    /// </summary>
    public Task<ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration>(
                globalData.Operator.ServerUrl,
                "WebServices/EndUserPortalRegistration",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration>(new ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            throw;
        }
    }

    /// <summary>
    /// Awaited, so a cancellation at any point during the send is caught and returns an empty
    /// string instead of the server's reply.
    /// </summary>
    public async Task<string> ProductRegistration(ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration registration, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + registration.ToJson() + ")");
            // The await has no ConfigureAwait(false), so the catch handlers below run on the
            // caller's captured context if one exists.
            return await client.Post<string>(
                globalData.Operator.ServerUrl,
                "WebServices/EndUserPortalRegistration/Send",
                registration,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return string.Empty;
        }
        catch (Exception exception)
        {
            // Any other failure, including a server error during the awaited POST, is logged with
            // the full registration and rethrown unchanged.
            logger.LogError(exception, this.GetFullName() + "(" + registration.ToJson() + ")");
            throw;
        }
    }
    
    /// <summary>
    /// Save only stores the registration with PUT. Sending it goes through ProductRegistration on
    /// the separate Send path.
    /// </summary>
    public Task Save(ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration registration, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + registration.ToJson() + ")");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/EndUserPortalRegistration",
                registration,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // Only a cancellation before the task is created ends here. One raised during the PUT
            // faults the returned task.
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + registration.ToJson() + ")");
            throw;
        }
    }
}
