/*
 * Wraps the server's Intercom2N web service, making one HTTP call per operation against routes
 * under WebServices/Intercom2N on the operator's server URL. Each method logs its name on entry,
 * and logs and rethrows any error other than cancellation. Cancellation is turned into a neutral
 * result instead of an exception: an empty list, false, a default JpegResolution, or the object's
 * existing ID. Add writes the server-assigned ID back onto the object it was given, so callers can
 * keep using that instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class Intercom2Ns : IIntercom2Ns
{
    private readonly ILoggerAdapter<Intercom2Ns> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    /// <summary>
    /// Read on every call for Operator.ServerUrl, so a change of operator or server takes effect on
    /// the next request.
    /// </summary>
    private readonly GlobalData globalData;

    public Intercom2Ns(ILoggerAdapter<Intercom2Ns> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public async Task<IEnumerable<Intercom2N>> GetList(System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));
            // ConfigureAwait(false) lets the rest of the method resume without returning to the
            // caller's synchronization context; no code after the await here depends on that
            // context.
            return await client.Get<IEnumerable<Intercom2N>>(globalData.Operator.ServerUrl, "WebServices/Intercom2N", null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return Array.Empty<Intercom2N>(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetList)));
            throw;
        }
    }

    public async Task<int> Add(Intercom2N intercom, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(Add)) + $"({intercom.ToJson()}))");
            // The POST body is the whole intercom, and the int the server returns is stored on the
            // passed object before being returned, so the caller's instance carries its new ID.
            intercom.ID = await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Intercom2N", intercom, null, token).ConfigureAwait(false);
            // If the call is cancelled, the catch returns intercom.ID untouched, i.e. whatever
            // value it held before the call.
            return intercom.ID;
        }
        catch (OperationCanceledException) { return intercom.ID; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Add)) + $"({intercom.ToJson()}))");
            throw;
        }
    }

    public async Task Update(Intercom2N intercom, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(Update)) + $"({intercom.ToJson()}))");
            // PUT goes to the base route with no ID in the path, so the server can identify the
            // record only from the serialized intercom body.
            await client.Put(globalData.Operator.ServerUrl, "WebServices/Intercom2N", intercom, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Update)) + $"({intercom.ToJson()}))");
            throw;
        }
    }

    /// <summary>
    /// Returns the client's task without awaiting, so only exceptions thrown while starting the
    /// DELETE are caught and logged here; later failures or cancellation surface to the caller
    /// through the task.
    /// </summary>
    public Task Delete(int ID, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Delete))}({ID})");
            return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Intercom2N/{ID}", null, token);
        }
        catch (OperationCanceledException) { return Task.CompletedTask; }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Delete))}({ID})");
            throw;
        }
    }

    public async Task<bool> VerifyAddress(string Address, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(VerifyAddress)) + $"({Address}))");
            // The address string itself is the POST body; the server's bool answer is returned as
            // is, and cancellation yields false.
            return await client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/Intercom2N/VerifyAddress", Address, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return false; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(VerifyAddress)) + $"({Address}))");
            throw;
        }
    }

    public async Task<bool> VerifyCredential(IntercomVerifyCredential verifyCredential, System.Threading.CancellationToken token = default)
    {
        try
        {
            // Unlike Add and Update, the argument is not serialized into the log, so the
            // credential object never appears in log output.
            logger.LogInformation(Helpers.GetFullName(this, nameof(VerifyCredential)) + "()");
            return await client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/Intercom2N/VerifyCredential", verifyCredential, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return false; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(VerifyCredential)) + "()");
            throw;
        }
    }

    public async Task<JpegResolution> CameraResolution(IntercomVerifyCredential verifyCredential, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(CameraResolution)) + "()");
            // Posts the same credential object used by VerifyCredential and returns the server's
            // resolution; on cancellation a default-constructed JpegResolution is returned.
            return await client.Post<JpegResolution>(globalData.Operator.ServerUrl, "WebServices/Intercom2N/CameraResolution", verifyCredential, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return new JpegResolution(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(CameraResolution)) + "()");
            throw;
        }
    }
}
