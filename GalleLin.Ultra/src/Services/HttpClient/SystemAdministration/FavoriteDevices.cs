/*
 * Reads and replaces the favorite device list through the web service: GetList fetches the full
 * list and Update sends a whole collection in one PUT. Both log the call and return the client's
 * task unawaited. A cancellation seen while the call is being set up becomes an empty or completed
 * result, and any other exception is logged and rethrown.
 */
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class FavoriteDevices : IFavoriteDevices
{
    private readonly ILoggerAdapter<FavoriteDevices> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public FavoriteDevices(ILoggerAdapter<FavoriteDevices> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// Cancellation while the request is being set up returns an empty sequence rather than
    /// throwing.
    /// </summary>
    public Task<IEnumerable<FavoriteDevice>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(GetList)));

            return client.Get<IEnumerable<FavoriteDevice>>($"{globalData.Operator.ServerUrl}", $"WebServices/FavoriteDevices", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<FavoriteDevice>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetFullName(this, nameof(GetList)));
            throw;
        }
    }

    /// <summary>
    /// The whole collection is the PUT body; this client has no per-item add or delete, so the
    /// caller passes the complete list it wants sent.
    /// </summary>
    public Task Update(IEnumerable<FavoriteDevice> favoriteDevices, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({favoriteDevices.ToJson()})");
            return client.Put(globalData.Operator.ServerUrl, $"WebServices/FavoriteDevices", favoriteDevices, null, token);
        }
        catch (OperationCanceledException)
        {
            // A cancellation here completes quietly, so the caller cannot tell it apart from a
            // finished PUT.
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Update))}({favoriteDevices.ToJson()})");
            throw;
        }
    }
}
