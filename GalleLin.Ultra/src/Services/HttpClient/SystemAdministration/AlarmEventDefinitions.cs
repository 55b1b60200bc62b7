/*
 * Client for the alarm event definition web service. It reads the list of definitions and the
 * alarm event types, and adds, updates and deletes single definitions on the current operator's
 * server. Each method logs, issues one HTTP call through IHttpClient and returns that task
 * unawaited, so the request completes where the caller awaits it. Cancellation caught here is
 * turned into an empty list, a completed task or int.MaxValue, and other errors are logged and
 * rethrown.
 */
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;
using AlarmEventDefinition = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition;

public class AlarmEventDefinitions : IAlarmEventDefinitions
{
    private readonly ILoggerAdapter<AlarmEventDefinitions> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public AlarmEventDefinitions(ILoggerAdapter<AlarmEventDefinitions> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<AlarmEventDefinition>> GetList(CancellationToken token = default)
    {
        // Only exceptions thrown before the client's task is returned land here; errors in the
        // request itself reach the caller through that task.
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<AlarmEventDefinition>>($"{globalData.Operator.ServerUrl}", $"WebServices/AlarmEventDefinitions", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<AlarmEventDefinition>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    public Task<IEnumerable<AlarmEventType>> GetEvents(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetEvents))}");

            // Event types come from the Events sub-route and are returned as AlarmEventType,
            // separate from the definitions list.
            return client.Get<IEnumerable<AlarmEventType>>($"{globalData.Operator.ServerUrl}", $"WebServices/AlarmEventDefinitions/Events", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<AlarmEventType>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(GetEvents))}");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Delete))}({ID})");

            // The ID goes in the path, so 12 targets WebServices/AlarmEventDefinitions/12.
            return client.Delete($"{globalData.Operator.ServerUrl}", $"WebServices/AlarmEventDefinitions/{ID}", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Delete))}({ID})");
            throw;
        }
    }

    public Task<int> Add(AlarmEventDefinition definition, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"this.{nameof(Helpers.GetFullName)}({definition.ToJson()})");
            // The definition is the POST body, and the server's reply is returned as an int.
            return client.Post<int>($"{globalData.Operator.ServerUrl}", $"WebServices/AlarmEventDefinitions", definition, null, token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation returns int.MaxValue, which is not a server reply, so callers should
            // not treat it as one.
            return Task.FromResult(int.MaxValue);
        }
        catch (Exception e)
        {
            logger.LogError(e, $"this.{nameof(Helpers.GetFullName)}({definition.ToJson()})");
            throw;
        }
    }

    public Task Update(AlarmEventDefinition definition, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({definition.ToJson()})");
            // The PUT carries no ID in the path, so the definition's identity is sent only in the
            // body.
            return client.Put($"{globalData.Operator.ServerUrl}", $"WebServices/AlarmEventDefinitions", definition, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Update))}({definition.ToJson()})");
            throw;
        }
    }
}
