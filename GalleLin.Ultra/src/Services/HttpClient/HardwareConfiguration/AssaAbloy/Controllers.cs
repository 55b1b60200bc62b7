/*
 * Wraps the server's AssaAbloy controller web service in typed calls to add, list, update and
 * delete controllers, and to ask whether a controller may be deleted. Every method reads the base
 * address from globalData.Operator.ServerUrl at call time and logs the call. It then passes a
 * relative route under WebServices/Hardware/AssaAbloy/Controllers, and the caller's cancellation
 * token, to the injected HTTP client and awaits the request. An OperationCanceledException is
 * swallowed and turned into a neutral result for that method. Any other exception is logged with
 * the arguments and rethrown. The instance holds no state beyond its three injected references.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.AssaAbloy
{
    public class Controllers : IControllers
    {
        private readonly GalleLin.Common.Interfaces.ILoggerAdapter<Controllers> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        /// <summary>
        /// Shared application data. Only Operator.ServerUrl is used, and it is read on every
        /// request rather than cached, so a changed server address applies from the next call.
        /// </summary>
        private readonly GlobalData globalData;

        public Controllers(GalleLin.Common.Interfaces.ILoggerAdapter<Controllers> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Posts the controller as the request body and returns the integer the server replies
        /// with. Because the request is awaited, a cancellation at any point returns int.MaxValue
        /// instead of throwing. A caller must compare the result against int.MaxValue to tell
        /// cancellation from a server reply.
        /// </summary>
        public async Task<int> Add(ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({Controller.ToJson()})");
                return await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Controllers", Controller, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return int.MaxValue;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({Controller.ToJson()})");
                // Rethrows with throw; so the original stack trace is kept. The caller still sees
                // the failure after it has been logged here.
                throw;
            }
        }

        /// <summary>
        /// Asks the server about deleting controller ID and returns its text reply. Each
        /// two-character sequence backslash-r or backslash-n in the reply is turned into a real
        /// carriage return or line feed. A reply written as In use\nby door 3, with a literal
        /// backslash, therefore becomes two lines. Cancellation yields an empty string.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                // ConfigureAwait(false) means the continuation does not need the captured context.
                // If Get yields null, Replace throws a NullReferenceException, which the general
                // catch below logs and rethrows.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/AssaAbloy/Controllers/{ID}/CheckForDelete", null, token, 100).ConfigureAwait(false))
                    .Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Deletes by putting the ID in the route. Cancellation is swallowed, so a normal return
        /// does not tell the caller whether the delete reached the server.
        /// </summary>
        public async Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/AssaAbloy/Controllers/{ID}", null, token, 100);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                throw;
            }
        }

        /// <summary>
        /// A cancelled request returns an empty sequence, which the caller cannot tell apart from a
        /// server that has no controllers.
        /// </summary>
        public async Task<IEnumerable<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return await client.Get<IEnumerable<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController>>(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Controllers", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// The route has no ID, so the body is the only thing that identifies the controller being
        /// updated. Cancellation is swallowed just as in Delete.
        /// </summary>
        public async Task Update(ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController Controller, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({Controller.ToJson()})");
                await client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Controllers", Controller, null, token, 100);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({Controller.ToJson()})");
                throw;
            }
        }
    }
}
