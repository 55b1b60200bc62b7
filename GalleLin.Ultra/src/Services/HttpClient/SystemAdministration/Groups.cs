/*
 * Client for the group web service on the current operator's server: it lists groups, fetches one
 * by ID, and adds, updates and deletes groups. Each method logs, makes one IHttpClient call and
 * returns that task without awaiting it. The try blocks therefore only handle failures raised
 * while the request is set up: cancellation there gives an empty list, a blank Group, int.MaxValue
 * or a completed task, and other exceptions are logged and rethrown.
 */
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class Groups : IGroups
{
    private readonly ILoggerAdapter<Groups> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public Groups(ILoggerAdapter<Groups> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<Group>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<Group>>($"{globalData.Operator.ServerUrl}", $"WebServices/Groups", null, token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation gives an empty sequence instead of an exception.
            return Task.FromResult(Array.Empty<Group>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    public Task<Group> Get(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Get))}");
            // The ID forms the last path segment, so ID 3 requests WebServices/Groups/3.
            return client.Get<Group>($"{globalData.Operator.ServerUrl}", $"WebServices/Groups/{ID}", null, token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation returns a newly constructed Group with default values, not null, so
            // callers get an object even when nothing was fetched.
            return Task.FromResult(new Group());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Get))}");
            throw;
        }
    }

    public Task<int> Add(Group group, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"this.{nameof(Helpers.GetFullName)}({group.ToJson()})");
            // The group is posted as the body, and the server's reply is returned as an int.
            return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/Groups", group, null, token);
        }
        catch (OperationCanceledException)
        {
            // int.MaxValue stands in for the reply on cancellation and did not come from the
            // server.
            return Task.FromResult(int.MaxValue);
        }
        catch (Exception e)
        {
            logger.LogError(e, $"this.{nameof(Helpers.GetFullName)}({group.ToJson()})");
            throw;
        }
    }

    public Task Update(Group group, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({group.ToJson()})");
            // The PUT targets the collection route without an ID, so the group's identity is
            // carried only in the body.
            return client.Put(globalData.Operator.ServerUrl, $"WebServices/Groups", group, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Update))}({group.ToJson()})");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Delete))}({ID})");

            // Delete addresses the group by ID in the path, the same route shape Get uses.
            return client.Delete($"{globalData.Operator.ServerUrl}", $"WebServices/Groups/{ID}", null, token);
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
}
