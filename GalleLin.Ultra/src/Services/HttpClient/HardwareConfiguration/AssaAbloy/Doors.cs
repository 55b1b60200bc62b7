/*
 * Typed client for the server's AssaAbloy door service under WebServices/Hardware/AssaAbloy/Doors,
 * with add, list, update and delete calls and no deletion pre-check. Each method is async and logs
 * the call. It sends one request to globalData.Operator.ServerUrl through the injected HTTP client
 * and awaits it. A cancellation that happens anywhere during the request becomes a neutral result.
 * Any other exception is logged with the argument and rethrown unchanged.
 */
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.AssaAbloy
{
    public class Doors : IDoors
    {
        private readonly GalleLin.Common.Interfaces.ILoggerAdapter<Doors> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;
        public Doors(GalleLin.Common.Interfaces.ILoggerAdapter<Doors> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Posts the door and returns the server's integer reply. On cancellation this returns 0,
        /// whereas the controller client returns int.MaxValue, so callers of the two must check for
        /// different values.
        /// </summary>
        public async Task<int> Add(ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor door, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({door.ToJson()})");
                return await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Doors", door, null, token, 100);
            }
            catch (OperationCanceledException)
            {
                // Any caller that stores this result should treat 0 as "no reply" here.
                return 0;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({door.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Returns the server's door list. A cancelled request gives an empty sequence, which looks
        /// the same as a server with no doors.
        /// </summary>
        public async Task<IEnumerable<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}");
                return await client.Get<IEnumerable<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor>>(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Doors", null, token, 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{GalleLin.Common.Helpers.GetFullName(this)}");
                throw;
            }
        }

        /// <summary>
        /// Puts the whole door to the collection route without an ID in the path, so the body alone
        /// identifies the door. Cancellation is swallowed, and the method simply completes.
        /// </summary>
        public async Task Update(ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor door, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({door.ToJson()})");
                await client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/AssaAbloy/Doors", door, null, token, 100);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({door.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Deletes the door whose ID is appended to the route. A cancelled delete returns normally,
        /// so the caller cannot tell whether the server acted on it.
        /// </summary>
        public async Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/AssaAbloy/Doors/{ID}", null, token, 100);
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
    }
}
