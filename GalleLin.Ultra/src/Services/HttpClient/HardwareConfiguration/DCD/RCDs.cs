/*
 * Typed client for DCD RCD records under WebServices/Hardware/DCD/Rcds, with add, list, update and
 * delete calls. These methods are not async: each logs the call and returns the HTTP client's task
 * directly. The catch blocks therefore see only exceptions raised while the task is being created.
 * A cancellation or failure that completes the returned task later reaches the awaiting caller
 * unchanged and is not logged or mapped here. Every request uses globalData.Operator.ServerUrl
 * read at call time.
 */
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD
{
    public class RCDs : IRCDs
    {
        private readonly GalleLin.Common.Interfaces.ILoggerAdapter<RCDs> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public RCDs(GalleLin.Common.Interfaces.ILoggerAdapter<RCDs> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the server's integer reply to posting the rcd. If an OperationCanceledException
        /// is thrown before the task is handed back, the result is the rcd's own ID. For example,
        /// an rcd whose ID is 7 yields 7. A cancellation inside the running request is not caught
        /// here.
        /// </summary>
        public Task<int> Add(ClientCommon.WebServiceModels.DCD.DCDRcd rcd, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({rcd.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Rcds", rcd, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(rcd.ID);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({rcd.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Returns the client's task for the RCD list. Only a cancellation thrown before that task
        /// exists produces an empty sequence.
        /// </summary>
        public Task<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDRcd>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return client.Get<IEnumerable<ClientCommon.WebServiceModels.DCD.DCDRcd>>(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Rcds", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(Array.Empty<ClientCommon.WebServiceModels.DCD.DCDRcd>().AsEnumerable());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// Puts the rcd to the collection route, where the body alone identifies it. An early
        /// cancellation yields an already completed task, so awaiting it returns at once.
        /// </summary>
        public Task Update(ClientCommon.WebServiceModels.DCD.DCDRcd rcd, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({rcd.ToJson()})");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/DCD/Rcds", rcd, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({rcd.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Deletes the RCD whose ID is in the route. As with Update, only a cancellation thrown
        /// synchronously is turned into a completed task.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/DCD/Rcds/{ID}", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                throw;
            }
        }
    }
}
