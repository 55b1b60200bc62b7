/*
 * Client-side wrapper over the server's grouped-schedule endpoint that lists, adds, updates and
 * deletes schedules. Every method builds its request from the shared GlobalData server URL and the
 * "WebServices/GrupedSchedules" path, logs the call first, and hands back the injected client's
 * task without awaiting it. Add and Update log the schedule as JSON, so the error log shows the
 * exact payload that failed. Errors caught here are logged and rethrown, and a cancellation caught
 * here is replaced by an empty or default result.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class GroupedSchedules : IGroupedSchedules
{
    private readonly ILoggerAdapter<GroupedSchedules> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public GroupedSchedules(ILoggerAdapter<GroupedSchedules> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<GroupedSchedule>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // Sends a GET with no query parameters and returns the list as the client deserializes
            // it. A caught cancellation gives an empty sequence instead of null.
            return client.Get<IEnumerable<GroupedSchedule>>(globalData.Operator.ServerUrl, "WebServices/GrupedSchedules", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<GroupedSchedule>().AsEnumerable());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task<GroupScheduleCreateResponse> Add(GroupedSchedule schedule, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + schedule.ToJson() + ")");
            // POSTs the whole schedule and returns the server's GroupScheduleCreateResponse. A
            // cancellation caught here yields a new, empty response object.
            return client.Post<GroupScheduleCreateResponse>(globalData.Operator.ServerUrl, "WebServices/GrupedSchedules", schedule, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(new GroupScheduleCreateResponse());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "(" + schedule.ToJson() + ")");
            throw;
        }
    }

    public Task Update(GroupedSchedule schedule, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + schedule.ToJson() + ")");
            // Update uses PUT on the same path as Add with no ID in the URL, so the schedule's
            // identity travels only in the body.
            return client.Put(globalData.Operator.ServerUrl, "WebServices/GrupedSchedules", schedule, null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName() + "(" + schedule.ToJson() + ")");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");
            // Unlike Update, Delete puts the ID in the path, so ID 7 gives
            // "WebServices/GrupedSchedules/7".
            return client.Delete(globalData.Operator.ServerUrl, $"WebServices/GrupedSchedules/{ID}", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{this.GetFullName()}({ID})");
            throw;
        }
    }
}
