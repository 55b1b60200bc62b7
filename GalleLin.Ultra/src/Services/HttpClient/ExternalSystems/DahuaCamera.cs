/*
 * Asks the server to check a Dahua camera, first whether its address answers and then whether its
 * credentials are accepted, by posting the Camera object to two endpoints. Both methods await the
 * request, so cancellation at any point becomes a false result, while other errors are logged and
 * rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    public class DahuaCamera : IDahuaCamera
    {
        private readonly ILoggerAdapter<DahuaCamera> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public DahuaCamera(ILoggerAdapter<DahuaCamera> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<bool> ValidateAddress(Camera camera, CancellationToken token = default)
        {
            try
            {
                // Only the IP address and port go into the log line, not the rest of the posted
                // camera object.
                logger.LogInformation($"{this.GetFullName()}({camera.IPAddress}:{camera.Port})");
                return await client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/DahuaCamera/ValidateAddress", camera, null, token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled check reports false, the same as a failed one, so callers can't tell
                // cancellation from rejection by the result alone.
                return false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({camera.IPAddress}:{camera.Port})");
                throw;
            }
        }
        public async Task<bool> ValidateCredential(Camera camera, CancellationToken token = default)
        {
            try
            {
                // Unlike ValidateAddress this logs no camera details, even though the same Camera
                // object is posted.
                logger.LogInformation($"{this.GetFullName()}()");
                return await client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/DahuaCamera/ValidateCredential", camera, null, token);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
    }
}
