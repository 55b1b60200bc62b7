/*
 * Wraps the server's access-level web service. Each method logs the call, builds one request
 * against the current operator's server URL, and hands the IHttpClient task straight back to the
 * caller. The list, single records and available devices are read with GET, new records are
 * POSTed, edits are PUT and removals are DELETEd, with the record ID in the path where one is
 * needed. A cancellation caught here becomes a neutral result, and any other exception is logged
 * and rethrown.
 */
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class AccessLevels : IAccessLevels
{
    private readonly ILoggerAdapter<AccessLevels> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    /// <summary>
    /// globalData is read again on every call, so a change to the operator's ServerUrl applies from
    /// the next request on.
    /// </summary>
    private readonly GlobalData globalData;

    public AccessLevels(ILoggerAdapter<AccessLevels> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<AccessLevel>> GetList(CancellationToken token = default)
    {
        // The method is not async and returns the client's task unawaited, so these handlers only
        // see exceptions raised while the request is being started; failures or cancellation of
        // the running request surface where the caller awaits the task.
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetList))}");

            return client.Get<IEnumerable<AccessLevel>>($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/", null, token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation seen here gives the caller an empty sequence rather than an exception.
            return Task.FromResult(Array.Empty<AccessLevel>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(GetList))}");
            throw;
        }
    }

    public Task<IEnumerable<ObjectForAccessLevel>> GetAvailableDevices(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetAvailableDevices))}");

            // Available devices come from a sub-route of the access-level collection and are typed
            // as ObjectForAccessLevel, not AccessLevel.
            return client.Get<IEnumerable<ObjectForAccessLevel>>($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/AvailableDevices", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<ObjectForAccessLevel>().AsEnumerable());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(GetAvailableDevices))}");
            throw;
        }
    }

    public Task<int> Add(AccessLevel accessLevel, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"this.{nameof(Helpers.GetFullName)}({accessLevel.ToJson()})");
            // The new record goes in the POST body, and the server's reply is returned as an int.
            return client.Post<int>($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/", accessLevel, null, token);
        }
        catch (OperationCanceledException)
        {
            // On cancellation the caller gets int.MaxValue, which did not come from the server and
            // should not be taken as a server reply.
            return Task.FromResult(int.MaxValue);
        }
        catch (Exception e)
        {
            logger.LogError(e, $"this.{nameof(Helpers.GetFullName)}({accessLevel.ToJson()})");
            throw;
        }
    }

    public Task Update(AccessLevel accessLevel, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Update))}({accessLevel.ToJson()})");
            // The PUT goes to the collection route with no ID in the path, so the record's
            // identity travels only in the body.
            return client.Put($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/", accessLevel, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Update))}({accessLevel.ToJson()})");
            throw;
        }
    }

    public Task<AccessLevel> Get(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Get))}");


            return client.Get<AccessLevel>($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/{ID}", null, token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation yields a freshly constructed AccessLevel with default property values,
            // not null.
            return Task.FromResult(new AccessLevel());
        }
        catch (Exception e)
        {
            logger.LogError(e, $"{Helpers.GetFullName(this, nameof(Get))}");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Delete))}({ID})");

            // The ID is placed in the path, so ID 7 targets WebServices/AccessLevels/7 under the
            // operator's server URL.
            return client.Delete($"{globalData.Operator.ServerUrl}", $"WebServices/AccessLevels/{ID}", null, token);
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
