/*
 * Wraps the server's scheduled-report web service, which lists reports, deletes one and downloads
 * its file. Requests go to the server URL read from the shared GlobalData at call time, under
 * "WebServices/ReportScheduled/", and are logged before they are sent. Each call awaits the
 * injected HTTP client. A caught cancellation yields an empty result: an empty list, nothing, or
 * Stream.Null. Any other failure is logged and rethrown with its stack trace intact.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Interfaces.ServerClient.Reports;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Reports;

public class ReportsScheduled : IReportsScheduled
{
    #region Constructor

    private readonly ILoggerAdapter<ReportsScheduled> logger;
    private readonly IHttpClient client;

    private readonly GlobalData globalData;

    public ReportsScheduled(ILoggerAdapter<ReportsScheduled> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;

        this.globalData = globalData;
    }
    #endregion

    #region Interface IReportsScheduled
    private const string _BaseReportScheduled = "WebServices/ReportScheduled/";
    /// <summary>
    /// Sends the filter in requestData as a POST body to the base path and returns the server's
    /// list as the client deserializes it.
    /// </summary>
    public async Task<IEnumerable<ReportExecuteResult>> ReportScheduled_GetList(ReportScheduledGet requestData, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return await client.Post<IEnumerable<ReportExecuteResult>>(globalData.Operator.ServerUrl, _BaseReportScheduled, requestData, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return await Task.FromResult(Array.Empty<ReportExecuteResult>().AsEnumerable());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    //Удаление отчёта
    public async Task ReportScheduled_Delete(int reportScheduledID, CancellationToken token = default)
    {
        // ID 0 is taken as no report, so no request is sent, nothing is logged and the call
        // completes at once.
        if (reportScheduledID == 0) return;
        try
        {
            logger.LogInformation($"{this.GetFullName()}({reportScheduledID})");
            // The ID is appended to the base path, so 42 gives "WebServices/ReportScheduled/42".
            await client.Delete(globalData.Operator.ServerUrl, $"{_BaseReportScheduled}{reportScheduledID}", null, token);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    /// <summary>
    /// Получение файла отчёта по его ID
    /// </summary>
    public async Task<Stream> ReportScheduled_GetFile(int reportScheduledID, CancellationToken token = default)
    {
        // This is the same ID 0 guard as in ReportScheduled_Delete, but callers get Stream.Null,
        // an empty stream, instead of null.
        if (reportScheduledID == 0) return await Task.FromResult(Stream.Null);
        try
        {
            logger.LogInformation($"{this.GetFullName()}({reportScheduledID})");
            // Uses the same URL as the delete but with a GET, and passes a timeout of 10 minutes
            // as whole seconds: 10 × 60 = 600.
            return await client.GetReadAsStreamAsync(globalData.Operator.ServerUrl, $"{_BaseReportScheduled}{reportScheduledID}", null, token, (int)TimeSpan.FromMinutes(10).TotalSeconds);
        }
        catch (OperationCanceledException)
        {
            return await Task.FromResult(Stream.Null);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({reportScheduledID})");
            throw;
        }
    }

    #endregion
}
