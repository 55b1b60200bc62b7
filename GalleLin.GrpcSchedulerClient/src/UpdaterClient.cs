/*
 * Wraps the scheduler's update service. StartUpdate sends an update file name and returns the
 * server's string reply, while IsUpdateFinished and GetResult query by file name. Each call builds
 * one request, awaits the reply and returns its Result field, logging and rethrowing any failure.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.Updater;
using GalleLin.ServerCommon.Interfaces;
using UltraGrpcUpdater = GalleLin.Grpc.Updater.Updater;

namespace GalleLin.GrpcSchedulerClient
{
    public class UpdaterClient : IUpdater
    {
        private readonly ILoggerAdapter<UpdaterClient> logger;
        /// <summary>
        /// Taken from the SC_updater registration once and used by all three calls.
        /// </summary>
        private readonly UltraGrpcUpdater.UpdaterClient client;

        public UpdaterClient(ILoggerAdapter<UpdaterClient> logger, GrpcClientFactory grpcClientFactory)
        {
            this.logger = logger;
            client = grpcClientFactory.CreateClient<UltraGrpcUpdater.UpdaterClient>("SC_updater");
        }

        public async Task<string> GetResult(string FileName)
        {
            try
            {

                // Protobuf string setters reject null, so a null FileName throws here, inside the
                // try, and is logged and rethrown without any remote call.
                GetResultRequest request = new() { FileName = FileName };
                GetResultResponse response = await client.GetResultAsync(request);
                // An unset Result arrives as an empty string rather than null.
                return response.Result;
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(GetResult)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<bool> IsUpdateFinished(string FileName)
        {
            try
            {
                IsUpdateFinishedRequest request = new() { FileName = FileName };
                IsUpdateFinishedResponse response = await client.IsUpdateFinishedAsync(request);
                // A reply with Result unset reads as false.
                return response.Result;
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(IsUpdateFinished)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<string> StartUpdate(string UpdateFile)
        {
            try
            {
                // The same null rule as in GetResult applies to UpdateFile.
                StartUpdateRequest request = new StartUpdateRequest { UpdateFile = UpdateFile };
                StartUpdateResponse response = await client.StartUpdateAsync(request);
                return response.Result;
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(StartUpdate)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }
    }
}
