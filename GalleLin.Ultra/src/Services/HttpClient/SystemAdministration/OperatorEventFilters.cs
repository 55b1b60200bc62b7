/*
 * Client-side wrapper for operator event filters that lists, fetches, adds, updates and deletes
 * them, and asks the server whether one may be deleted, all through
 * WebServices/OperatorEventFilters on the current operator's server URL. Each method logs the
 * call, forwards it to the injected IHttpClient and returns that result. Cancellation caught in a
 * method yields a default: an empty list, the filter's own ID, an empty string, a new filter or a
 * completed task. Other exceptions are logged and rethrown.
 */
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration
{
    public class OperatorEventFilters : IOperatorEventFilters
    {
        private readonly ILoggerAdapter<OperatorEventFilters> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public OperatorEventFilters(ILoggerAdapter<OperatorEventFilters> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<IEnumerable<OperatorEventFilter>> GetList(CancellationToken token = default)
        {
            // In this and the other non-async methods here, only exceptions raised before the
            // returned task exists reach these handlers; faults inside the request go to the
            // awaiting caller.
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<OperatorEventFilter>>(globalData.Operator.ServerUrl, "WebServices/OperatorEventFilters", null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(new OperatorEventFilter[0] as IEnumerable<OperatorEventFilter>); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task<int> Add(OperatorEventFilter filter, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({filter.ToJson()})");
                // The filter is handed to the client for serialization. If starting the post is
                // cancelled, the filter's current ID is returned instead of a server-assigned one.
                return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/OperatorEventFilters", filter, null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(filter.ID); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({filter.ToJson()})");
                throw;
            }
        }

        public Task Update(OperatorEventFilter filter, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({filter.ToJson()})");
                // No ID is placed in the path; only the filter object is sent.
                return client.Put(globalData.Operator.ServerUrl, $"WebServices/OperatorEventFilters", filter, null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({filter.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is embedded in the path, and a cancelled start returns a completed task.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/OperatorEventFilters/{ID}", null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            // This method is async, so unlike the others its handlers also cover cancellation or
            // failure during the awaited request.
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                string message = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/OperatorEventFilters/{ID}/CheckForDelete", null, token).ConfigureAwait(false);
                // A backslash followed by r or n in the returned text is turned into a real
                // carriage return or line feed, so the text A\nB with a literal backslash displays
                // on two lines. A null result makes Replace throw, and the general handler below
                // logs and rethrows that exception.
                return message.Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException) { return string.Empty; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task<OperatorEventFilter> Get(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // Unlike the other methods, this log entry omits the ID. A cancelled start returns
                // a new, default-constructed filter rather than null.
                return client.Get<OperatorEventFilter>(globalData.Operator.ServerUrl, $"WebServices/OperatorEventFilters/{ID}", null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(new OperatorEventFilter()); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
