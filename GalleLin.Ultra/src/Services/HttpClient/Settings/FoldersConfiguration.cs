/*
 * Fetches and stores the folder configuration as one object on WebServices/FoldersConfiguration,
 * using GET to read and PUT to write. Both methods log the call, read the server address from
 * GlobalData each time and return the HTTP client's task without awaiting it. Their catch blocks
 * therefore only see exceptions thrown before the task is created. Any cancellation or failure
 * during the request surfaces through the returned task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class FoldersConfiguration : IFoldersConfiguration
{
    private readonly ILoggerAdapter<FoldersConfiguration> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public FoldersConfiguration(ILoggerAdapter<FoldersConfiguration> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    
    public Task<ClientCommon.WebServiceModels.FoldersConfiguration> Get(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "()");
            return client.Get<ClientCommon.WebServiceModels.FoldersConfiguration>(
                globalData.Operator.ServerUrl,
                "WebServices/FoldersConfiguration",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // A synchronous cancellation gives a newly constructed FoldersConfiguration rather
            // than null, so the caller still has an object to read on this path.
            return Task.FromResult<ClientCommon.WebServiceModels.FoldersConfiguration>(new ClientCommon.WebServiceModels.FoldersConfiguration());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "()");
            throw;
        }
    }

    public Task Save(ClientCommon.WebServiceModels.FoldersConfiguration settings, CancellationToken token = default)
    {
        try
        {
            // The full configuration is serialized into the information log on every save, and
            // again into the error log if the call throws.
            logger.LogInformation(this.GetFullName() + "(" + settings.ToJson() + ")");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/FoldersConfiguration",
                settings,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // The task completes normally, so the caller sees no difference from a successful
            // save.
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + settings.ToJson() + ")");
            throw;
        }
    }
}
