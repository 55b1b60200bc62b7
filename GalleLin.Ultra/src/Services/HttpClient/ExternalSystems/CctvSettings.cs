/*
 * Client-side proxy that reads and saves the CCTV settings held by the server, and reads one cloud
 * identifier, through the shared IHttpClient. Every call targets the server URL read from
 * globalData.Operator at call time, so the operator's URL must be set before any method runs. Each
 * method logs the call, passes the token on, and returns the client's task without awaiting it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    public class CctvSettings : ICctvSettings
    {
        private readonly ILoggerAdapter<CctvSettings> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// Read on each call rather than cached, so a change to the operator's server URL takes
        /// effect on the next request.
        /// </summary>
        private readonly GlobalData globalData;

        public CctvSettings(ILoggerAdapter<CctvSettings> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }
        public Task<ClientCommon.WebServiceModels.ExternalSystems.CctvSettings> Get(CancellationToken token = default)
        {
            // Because Get is not async, these catch blocks see only exceptions raised while the
            // request task is being created; a cancellation or HTTP failure that happens later
            // surfaces at the caller's await, not here.
            try
            {
                logger.LogInformation($"{this.GetFullName()}()");
                return client.Get<ClientCommon.WebServiceModels.ExternalSystems.CctvSettings>(globalData.Operator.ServerUrl, "WebServices/CctvSettings", null, token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation seen before the task exists yields a default-constructed settings
                // object instead of an exception.
                return Task.FromResult(new ClientCommon.WebServiceModels.ExternalSystems.CctvSettings());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public Task Save(ClientCommon.WebServiceModels.ExternalSystems.CctvSettings settings, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({settings.ToJson()})");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/CctvSettings", settings, null, token);
            }
            catch (OperationCanceledException)
            {
                // This completed Task<BaseHardwareClass> serves only as a finished Task; callers
                // of Save get no value from it.
                return Task.FromResult(new BaseHardwareClass());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({settings.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Same pattern as Get: the string task is handed back as is, so later errors reach the
        /// caller rather than the catch blocks below.
        /// </summary>
        public Task<string> DigitalWatchdogCloudId(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}()");
                return client.Get<string>(globalData.Operator.ServerUrl, "WebServices/CctvSettings/DigitalWatchdogCloudId", null, token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled lookup reads as an empty identifier, so callers can't tell it apart
                // from an empty value sent by the server.
                return Task.FromResult(string.Empty);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
    }
}
