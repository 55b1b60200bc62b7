/*
 * Posts a SynchronizeRequest to the PBX's "synchronize" path through a named HTTP client and
 * returns the integer the PBX replies with.
 */
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using _2NPBX.Common;

namespace GalleLin.ExTasks.Intercom2N.Services;

public class SendDataToPBX : ISendDataToPBX
{
    public const string HttpClientName = "PbxHttpClient";

    private readonly ILoggerAdapter<SendDataToPBX> logger;
    private readonly IHttpClient httpClient;

    public SendDataToPBX(ILoggerAdapter<SendDataToPBX> logger, IHttpClient httpClient)
    {
        this.logger = logger;
        this.httpClient = httpClient;
        // Names the injected client at construction, before any Send uses it.
        this.httpClient.ClientName = HttpClientName;
    }

    public async Task<int> Send(string PBXUrl, SynchronizeRequest synchronizeRequest, CancellationToken token = default)
    {
        try
        {
            // The last argument is 15 minutes in seconds: 15 × 60 = 900.
            return await this.httpClient.Post<int>(PBXUrl, "synchronize", synchronizeRequest, default, token, (int)TimeSpan.FromMinutes(15).TotalSeconds).ConfigureAwait(false);
        }
        catch(Exception ct)
        {
            // Logs the failing URL, then rethrows so callers still see the exception.
            this.logger.LogError(ct, $"SendDataToPBX.Send({PBXUrl})");
            throw;
        }
    }
}
