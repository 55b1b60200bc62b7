/*
 * Drives a server-side update identified by a file name through three POST calls: StartUpdate,
 * IsUpdateFinished and GetResult. Each sends the file name as the request body to its own route on
 * the operator's server and returns the client's task unawaited. The client keeps no state between
 * calls, so any sequencing of start, progress checks and result retrieval is left to the caller.
 * Cancellation seen during setup maps to an empty string or false, and other exceptions are logged
 * and rethrown.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Update;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Update;
using Helpers = GalleLin.Common.Helpers;

public class Update : IUpdate
{
    private readonly ILoggerAdapter<Update> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public Update(ILoggerAdapter<Update> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<string> StartUpdate(string FileName, CancellationToken token = default)
    {
        try
        {
            // The message is the full method name followed by the file name in parentheses; the
            // leading empty string only starts the concatenation.
            logger.LogInformation("" + Helpers.GetFullName(this, nameof(StartUpdate)) + "(" + FileName + ")");
            // The file name is the POST body rather than part of the path, and the server's string
            // reply is returned as is.
            return client.Post<string>(globalData.Operator.ServerUrl, $"WebServices/Update/StartUpdate", FileName, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(string.Empty);
        }
        catch (Exception e)
        {
            logger.LogError(e, "" + Helpers.GetFullName(this, nameof(StartUpdate)) + "(" + FileName + ")");
            throw;
        }
    }

    public Task<bool> IsUpdateFinished(string FileName, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation("" + Helpers.GetFullName(this, nameof(IsUpdateFinished)) + "(" + FileName + ")");
            return client.Post<bool>(globalData.Operator.ServerUrl, $"WebServices/Update/IsUpdateFinished", FileName, null, token);
        }
        catch (OperationCanceledException)
        {
            // Returning false on cancellation means a cancelled check reads the same as an update
            // that has not finished.
            return Task.FromResult(false);
        }
        catch (Exception e)
        {
            logger.LogError(e, "" + Helpers.GetFullName(this, nameof(IsUpdateFinished)) + "(" + FileName + ")");
            throw;
        }
    }

    public Task<string> GetResult(string FileName, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation("" + Helpers.GetFullName(this, nameof(GetResult)) + "(" + FileName + ")");
            return client.Post<string>(globalData.Operator.ServerUrl, $"WebServices/Update/GetResult", FileName, null, token);
        }
        catch (OperationCanceledException)
        {
            // An empty string on cancellation cannot be told apart from an empty result sent by
            // the server.
            return Task.FromResult(string.Empty);
        }
        catch (Exception e)
        {
            logger.LogError(e, "" + Helpers.GetFullName(this, nameof(GetResult)) + "(" + FileName + ")");
            throw;
        }
    }
}
