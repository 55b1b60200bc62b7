/*
 * Reads and saves the cards assigned to threat-level alarms through the server's
 * WebServices/ThreatLevels/AlarmCards paths, at the base URL in globalData.Operator.ServerUrl. The
 * two CardsGetList overloads fetch the cardholders available for assignment, either without a
 * letter or for one first letter. GetList fetches the stored alarm-card entries, and Update writes
 * one entry back. Every method returns the client's task without awaiting it, so the try/catch
 * covers only the start of the request.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class ThreatLevelAlarmCards : Interfaces.ServerClient.SystemAdministration.IThreatLevelAlarmCards
{
    private readonly ILoggerAdapter<ThreatLevelAlarmCards> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public ThreatLevelAlarmCards(ILoggerAdapter<ThreatLevelAlarmCards> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// firstLetter is formatted into the last path segment through its ToString; for example, a
    /// value that prints as A requests AvailableCards/A.
    /// </summary>
    public Task<IEnumerable<CardholderBase>> CardsGetList(CardholderFistLetter firstLetter, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(CardsGetList))}");

            return client.Get<IEnumerable<CardholderBase>>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/AlarmCards/AvailableCards/{firstLetter}", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Enumerable.Empty<CardholderBase>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardsGetList))}");
            throw;
        }
    }

    /// <summary>
    /// Same request as the overload above, but without the letter segment.
    /// </summary>
    public Task<IEnumerable<CardholderBase>> CardsGetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(CardsGetList))}");

            return client.Get<IEnumerable<CardholderBase>>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/AlarmCards/AvailableCards", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Enumerable.Empty<CardholderBase>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardsGetList))}");
            throw;
        }
    }

    /// <summary>
    /// A cancellation or failure raised while the caller awaits the task reaches that caller
    /// directly, rather than becoming the empty sequence built in the catch block.
    /// </summary>
    public Task<IEnumerable<ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards>>(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/AlarmCards", cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Enumerable.Empty<ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards>());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    /// <summary>
    /// PUTs the whole alarm-card object, which is also serialized into both log entries.
    /// </summary>
    public Task Update(ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards alarmCards, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({alarmCards.ToJson()})");

            return client.Put(globalData.Operator.ServerUrl, $"WebServices/ThreatLevels/AlarmCards", alarmCards, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Update))}({alarmCards.ToJson()})");
            throw;
        }
    }
}
