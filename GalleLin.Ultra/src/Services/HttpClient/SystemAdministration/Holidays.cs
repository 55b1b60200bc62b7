/*
 * Client-side wrapper that sends holiday create, delete, list and update requests to the server's
 * WebServices/Holidays endpoints through the injected IHttpClient. Each method logs the call,
 * builds the address from globalData.Operator.ServerUrl at call time, and returns the client's
 * task directly. An OperationCanceledException raised while a call is being started becomes a
 * neutral result. Any other exception is logged with the same call text and rethrown unchanged.
 */
using Newtonsoft.Json;
using System.Text;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using System.Net.Http;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration
{
    public class Holidays : IHolidays
    {
        private readonly ILoggerAdapter<Holidays> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// Only Operator.ServerUrl is read from this shared state, and it is read on every call, so
        /// a changed server address applies to the next request.
        /// </summary>
        private readonly GlobalData globalData;

        public Holidays(ILoggerAdapter<Holidays> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<int> Add(Holiday holiday, CancellationToken token = default)
        {
            // Because this method is not async, these handlers only see exceptions thrown before
            // the task is returned; a failure or cancellation inside the request reaches whoever
            // awaits the result.
            try
            {
                logger.LogInformation($"{this.GetFullName()}({holiday.ToJson()})");
                // Unlike the other calls, the body is serialized here rather than by the client.
                // Looping references are written out instead of rejected, DateTime values are
                // handled as unspecified so no time-zone conversion is applied, and the JSON is
                // sent as UTF-8 application/json.
                var json = new StringContent(JsonConvert.SerializeObject(holiday, Formatting.None,
                    new JsonSerializerSettings()
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                    }
                ), Encoding.UTF8, "application/json");
                // If starting the post is cancelled, the method returns int.MaxValue instead of a
                // server-assigned ID.
                return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/Holidays", json, null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(int.MaxValue); }
            catch (Exception err)
            {
                // This logs the same text as the information entry so the two can be matched, and
                // the bare throw keeps the original stack trace.
                logger.LogError(err, $"{this.GetFullName()}({holiday.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is placed in the path. A cancelled start hands back a completed task, so
                // the caller sees no error.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Holidays/{ID}", null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task<IEnumerable<Holiday>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // Cancellation while starting the request yields an empty array rather than null,
                // so callers can enumerate the result without a null check.
                return client.Get<IEnumerable<Holiday>>(globalData.Operator.ServerUrl, $"WebServices/Holidays/", null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(new Holiday[0] as IEnumerable<Holiday>); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task Update(Holiday holiday, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({holiday.ToJson()})");
                // The holiday object is given to the client as is, and the path carries no ID; a
                // cancelled start returns a completed task.
                return client.Put(globalData.Operator.ServerUrl, $"WebServices/Holidays/", holiday, null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({holiday.ToJson()})");
                throw;
            }
        }
    }
}
