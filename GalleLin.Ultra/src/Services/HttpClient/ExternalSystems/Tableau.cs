/*
 * Client for the server's Tableau endpoints. It can list reports, submit a generation request,
 * fetch the response for a request by its Guid, list plugins, and download a plugin file. Every
 * method logs on entry and logs and rethrows non-cancellation errors. On cancellation, Generate
 * and GetResult return a response marked finished and unsuccessful, and the list methods return
 * empty arrays. The plugin list uses the api/Tableau route, while everything else goes under
 * WebServices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class Tableau : ITableau
{
    private readonly ILoggerAdapter<Tableau> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public Tableau(ILoggerAdapter<Tableau> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public async Task<IEnumerable<TableauReport>> GetList(System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));
            // Cancellation below returns Array.Empty, a shared empty instance, so callers get an
            // empty sequence rather than null.
            return await client.Get<IEnumerable<TableauReport>>(globalData.Operator.ServerUrl, "WebServices/Tableau", null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return Array.Empty<TableauReport>(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetList)));
            throw;
        }
    }

    /// <summary>
    /// The request is POSTed whole to WebServices/Tableau, and the server's TableauResponse is
    /// returned unchanged. On cancellation the synthetic response sets IsFinished true and
    /// IsSuccess false, so a caller checking IsFinished sees a completed failure rather than a
    /// pending job.
    /// </summary>
    public async Task<TableauResponse> Generate(TableauRequest request, System.Threading.CancellationToken token = default)
    {
        try
        {
            // The full request is serialized to JSON in both the entry and the error log lines.
            logger.LogInformation(Helpers.GetFullName(this, nameof(Generate)) + $"({request.ToJson()}))");
            return await client.Post<TableauResponse>(globalData.Operator.ServerUrl, "WebServices/Tableau", request, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return new TableauResponse { IsFinished = true, IsSuccess = false }; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Generate)) + $"({request.ToJson()}))");
            throw;
        }
    }

    /// <summary>
    /// The Guid is placed in the path, e.g. WebServices/Tableau/{requestID}. Cancellation yields
    /// the same finished-but-failed response as Generate.
    /// </summary>
    public async Task<TableauResponse> GetResult(Guid requestID, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetResult))}({requestID}))");
            return await client.Get<TableauResponse>(globalData.Operator.ServerUrl, $"WebServices/Tableau/{requestID}", null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return new TableauResponse { IsFinished = true, IsSuccess = false }; }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetResult))}({requestID}))");
            throw;
        }
    }

    /// <summary>
    /// This is the only method here that targets the api/Tableau route rather than a WebServices
    /// path.
    /// </summary>
    public async Task<IEnumerable<TableauPlugin>> GetPluginsList(System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetPluginsList)) + "())");
            return await client.Get<IEnumerable<TableauPlugin>>(globalData.Operator.ServerUrl, "api/Tableau", null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return Array.Empty<TableauPlugin>(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetPluginsList)));
            throw;
        }
    }

    /// <summary>
    /// The plugin ID goes into the path, and FileName, the IsGlobal flag and the cancellation token
    /// are passed on to GetReadAsFileAsync. Nothing is returned; cancellation is swallowed
    /// silently.
    /// </summary>
    public async Task LoadPluginFile(string FileName, int PluginID, bool IsGlobal, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(LoadPluginFile))}({FileName},{PluginID}, {IsGlobal})");
            // bool.ToString gives "True" or "False", so ToLower is what turns the IsGlobal entry
            // into "true" or "false".
            await client.GetReadAsFileAsync(globalData.Operator.ServerUrl, $"WebServices/TableauPlugin/{PluginID}", FileName, new Dictionary<string, string> { { "IsGlobal", IsGlobal.ToString().ToLower() } }, true, cancellationToken: token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(LoadPluginFile))}({FileName},{PluginID}, {IsGlobal})");
            throw;
        }
    }

}
