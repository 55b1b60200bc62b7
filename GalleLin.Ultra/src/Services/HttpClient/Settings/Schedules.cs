/*
 * Client for the server's scheduled tasks, which lists them by schedule type, saves one and
 * deletes one under "WebServices/Schedules". Save serializes the task with Newtonsoft.Json itself
 * and sends ready-made JSON content, while the other calls leave serialization to the injected
 * client. Every call uses the server URL from the shared GlobalData and logs first. Any logged
 * error other than a caught cancellation is rethrown.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using System.Net.Http;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class Schedules : ISchedules
{
    private readonly ILoggerAdapter<Schedules> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;

    public Schedules(ILoggerAdapter<Schedules> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    public Task<IEnumerable<ScheduledTask>> GetList(ScheduleTaskType ScheduleType, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            // The enum is cast to its number in the path, so a ScheduleType whose value is 2
            // requests "WebServices/Schedules/2".
            return client.Get<IEnumerable<ScheduledTask>>(globalData.Operator.ServerUrl, $"WebServices/Schedules/{(int)ScheduleType}", null, token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult(Array.Empty<ScheduledTask>().AsEnumerable());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            throw;
        }
    }

    public Task<int> Save(ScheduledTask schedule, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + schedule.ToJson() + ")");
            // ReferenceLoopHandling.Serialize writes self-referencing objects instead of throwing
            // on a loop. DateTimeZoneHandling.Unspecified writes DateTime values as unspecified,
            // without converting them to local time or UTC. The JSON is wrapped as UTF-8
            // "application/json" content.
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(schedule, Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonSerializerSettings
            {
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize,
                DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Unspecified
            }), Encoding.UTF8, "application/json");

            // Posts the prepared StringContent as is and returns the int the server answers with.
            return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Schedules", content, cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // A caught cancellation hands back the schedule's own ID in place of the server's
            // answer.
            return Task.FromResult(schedule.ID);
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
            // The ID goes in the path, so ID 5 gives "WebServices/Schedules/5".
            return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Schedules/{ID}", null, token);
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
