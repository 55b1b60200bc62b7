/*
 * Client for the historical-log archiving settings and the archive files the server keeps. Get and
 * Save read and replace the archiving settings as one object. GetArchivingFilesList lists the
 * archive files, and DeleteFile sends one file descriptor back to remove it. Each call targets the
 * server URL held in the shared GlobalData and logs before sending. Any non-cancellation error
 * raised inside a try is logged and rethrown.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class HistoricalLogSettings : IHistoricalLogSettings
{
    private readonly ILoggerAdapter<HistoricalLogSettings> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public HistoricalLogSettings(ILoggerAdapter<HistoricalLogSettings> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<HistoricalLogArchivingSettings> Get(CancellationToken token = default)
    {
        // The log call sits before the try, so an exception from the logger itself is neither
        // caught nor logged here.
        logger.LogInformation(this.GetFullName());
        try
        {
            // A caught cancellation returns a freshly constructed settings object, so callers get
            // default values instead of null.
            return client.Get<HistoricalLogArchivingSettings>(globalData.Operator.ServerUrl, "WebServices/HistoricalLogArchivingSettings", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new HistoricalLogArchivingSettings());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task Save(HistoricalLogArchivingSettings settings, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + settings.ToJson() + ")");
            // Save uses PUT to replace the server's settings with the full object, and the
            // settings are logged as JSON first.
            return client.Put(globalData.Operator.ServerUrl, "WebServices/HistoricalLogArchivingSettings", settings, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new BaseHardwareClass());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "(" + settings.ToJson() + ")");
            throw;
        }
    }

    public Task<HistoricalLogFile[]> GetArchivingFilesList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // A caught cancellation gives an empty array, so callers can iterate without a null
            // check.
            return client.Get<HistoricalLogFile[]>(globalData.Operator.ServerUrl, "WebServices/HistoricalLog/ArchivingFiles", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new HistoricalLogFile[0]);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "()");
            throw;
        }
    }

    public Task<bool> DeleteFile(HistoricalLogFile logFile)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + logFile.ToJson() + ")");
            // A HistoricalLogFile, the same type GetArchivingFilesList returns, is posted to the
            // Delete sub-path. The bool is the server's reply, and false comes back on a caught
            // cancellation.
            return client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/HistoricalLog/ArchivingFiles/Delete", logFile);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(result: false);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "(" + logFile.ToJson() + ")");
            throw;
        }
    }
}
