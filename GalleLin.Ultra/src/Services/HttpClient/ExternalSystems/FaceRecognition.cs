/*
 * Reads and saves face recognition settings on the server and triggers two server-side sync jobs,
 * one for cameras and one for faces, all under the WebServices/MgiFaceRecognition path. None of
 * the methods is async: each returns the client's task as is, so the catch blocks handle only
 * exceptions raised while the request is being started, and later cancellation or HTTP errors
 * reach whoever awaits the task. The server URL is taken from globalData.Operator on every call.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    public class FaceRecognition : IFaceRecognition
    {
        private readonly ILoggerAdapter<FaceRecognition> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public FaceRecognition(ILoggerAdapter<FaceRecognition> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public Task<FaceRecognitionSettings> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}()");
                return client.Get<FaceRecognitionSettings>(globalData.Operator.ServerUrl, "WebServices/MgiFaceRecognition", null, token);
            }
            catch (OperationCanceledException)
            {
                // An early cancellation yields a default-constructed settings object, which
                // callers cannot tell apart from empty settings returned by the server.
                return Task.FromResult(new FaceRecognitionSettings());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public Task<FaceRecognitionSettings> Save(FaceRecognitionSettings settings, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({settings.ToJson()})");
                // The PUT is typed, so the caller receives the settings as the server sends them
                // back rather than the object passed in.
                return client.Put<FaceRecognitionSettings>(globalData.Operator.ServerUrl, "WebServices/MgiFaceRecognition", settings, null, token);
            }
            catch (OperationCanceledException)
            {
                // As with Get, cancellation while starting the request returns fresh default
                // settings, not the ones passed in.
                return Task.FromResult(new FaceRecognitionSettings());
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({settings.ToJson()})");
                throw;
            }
        }

        public Task CamerasSync(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // The POST carries no body; the endpoint path alone selects the camera sync.
                return client.Post(globalData.Operator.ServerUrl, "WebServices/MgiFaceRecognition/CamerasSync", null, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task FacesSync(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // Same shape as CamerasSync: an empty POST to the faces sync endpoint, with its
                // task handed straight back to the caller.
                return client.Post(globalData.Operator.ServerUrl, "WebServices/MgiFaceRecognition/FacesSync", null, null, token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
