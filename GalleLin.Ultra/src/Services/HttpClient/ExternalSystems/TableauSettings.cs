/*
 * Reads and saves the Tableau settings on the operator's server, and posts a TableauAccount to
 * fetch projects or validate credentials. Every method logs on entry and logs and rethrows
 * non-cancellation errors. Cancellation returns a default settings object, nothing, or a
 * TableauResponse. That response is default for GetProjects but marked finished and unsuccessful
 * for ValidateCredential.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class TableauSettings : ITableauSettings
{
    private readonly ILoggerAdapter<TableauSettings> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public TableauSettings(ILoggerAdapter<TableauSettings> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    /// <summary>
    /// No ConfigureAwait(false) here, so the method resumes on the caller's context. A cancelled
    /// call returns a freshly constructed settings object, not null.
    /// </summary>
    public async Task<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauSettings> Get(System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(Get)) + "()");
            return await client.Get<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauSettings>(globalData.Operator.ServerUrl, "WebServices/TableauSettings", null, token);
        }
        catch (OperationCanceledException) { return new GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauSettings(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Get)) + "()");
            throw;
        }
    }

    public async Task Save(GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauSettings settings, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(Save)) + $"({settings.ToJson()})");
            // The named cancellationToken argument skips the parameter that other calls pass as
            // null, leaving it at the client's default.
            await client.Put(globalData.Operator.ServerUrl, "WebServices/TableauSettings", settings, cancellationToken: token);
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Save)) + $"({settings.ToJson()})");
            throw;
        }
    }

    /// <summary>
    /// On cancellation this returns a plain new TableauResponse with its default field values,
    /// unlike ValidateCredential, which explicitly marks the response finished and unsuccessful.
    /// </summary>
    public async Task<TableauResponse> GetProjects(TableauAccount account, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetProjects)) + "()");
            return await client.Post<TableauResponse>(globalData.Operator.ServerUrl, "WebServices/TableauSettings/Projects", account, cancellationToken: token);
        }
        catch (OperationCanceledException) { return new TableauResponse(); }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetProjects)) + "()");
            throw;
        }
    }

    /// <summary>
    /// The account is posted to WebServices/TableauSettings/ValidateCredential and the server's
    /// response is returned. The account itself is not written to the log.
    /// </summary>
    public async Task<TableauResponse> ValidateCredential(TableauAccount account, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(ValidateCredential)) + "()");
            return await client.Post<TableauResponse>(globalData.Operator.ServerUrl, "WebServices/TableauSettings/ValidateCredential", account, null, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) { return new TableauResponse { IsFinished = true, IsSuccess = false }; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(ValidateCredential)) + "()");
            throw;
        }
    }
}
