/*
 * Reads and changes the current threat level and the per-level settings through
 * WebServices/ThreatLevels on the server at globalData.Operator.ServerUrl. Current and Settings
 * each pair a GET with a PUT on the same path. Every method hands back the client's task without
 * awaiting it, so errors and cancellations raised during the request reach the caller unlogged.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class ThreatLevels : Interfaces.ServerClient.SystemAdministration.IThreatLevels
{
    private readonly ILoggerAdapter<ThreatLevels> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public ThreatLevels(ILoggerAdapter<ThreatLevels> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// Only a cancellation thrown before the task is returned yields the default
    /// ThreatLevelCurrent. One thrown during the request reaches the awaiting caller instead.
    /// </summary>
    public Task<ThreatLevelCurrent> GetCurrent(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetCurrent))}");

            return client.Get<ThreatLevelCurrent>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Current", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new ThreatLevelCurrent());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetCurrent))}");
            throw;
        }
    }

    /// <summary>
    /// Takes no cancellation token and has no cancellation handler. The level is sent as the PUT
    /// body and appears in the log through its ToString.
    /// </summary>
    public Task SetCurrent(ThreatLevel level)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(SetCurrent))}({level})");

            return client.Put(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Current", level);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(SetCurrent))}({level})");
            throw;
        }
    }

    /// <summary>
    /// Returns a sequence of settings, while UpdateSettings PUTs a single ThreatLevelSettings to
    /// the same path.
    /// </summary>
    public Task<IEnumerable<ThreatLevelSettings>> GetSettings(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetSettings))}");

            return client.Get<IEnumerable<ThreatLevelSettings>>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Settings", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Enumerable.Empty<ThreatLevelSettings>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetSettings))}");
            throw;
        }
    }

    /// <summary>
    /// Only the method name is logged here; the settings object is not serialized into the log.
    /// </summary>
    public Task UpdateSettings(ThreatLevelSettings settings, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(UpdateSettings))}");

            return client.Put(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/Settings", settings, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(UpdateSettings))}");
            throw;
        }
    }
}
