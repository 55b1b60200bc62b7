/*
 * Asks the scheduler, over gRPC, to start, stop or restart services identified by the Services
 * enum. Each method converts the enum values to integers, puts them in one ServicesRequest and
 * calls the matching remote method. ExecuteCommand handles a single service and picks the remote
 * method from the action, while the other three take a batch. Failures are logged with the method
 * name and rethrown.
 */
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ServiceRestart;
using GalleLin.ServerCommon.Interfaces;
using CommonInterfaces = GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcSchedulerClient
{
    public class ServiceRestartClient : IServiceRestart
    {
        private readonly ILoggerAdapter<ServiceRestartClient> logger;
        /// <summary>
        /// Resolved from the SC_restartsvc registration and shared by all four methods of this
        /// instance.
        /// </summary>
        private readonly ServiceRestart.ServiceRestartClient client;

        public ServiceRestartClient(ILoggerAdapter<ServiceRestartClient> logger, GrpcClientFactory grpcClientFactory)
        {
            this.logger = logger;
            client = grpcClientFactory.CreateClient<ServiceRestart.ServiceRestartClient>("SC_restartsvc");

        }

        /// <summary>
        /// Sends the action for service; serviceName is the host's name for it, which the
        /// scheduler finds again from service.
        /// </summary>
        public async Task ExecuteCommand(CommonInterfaces.IServiceRestart.ActionType action, string serviceName, Services service)
        {
            try
            {

                ServicesRequest request = new();
                // service is sent as its integer value, so the remote side must use the same
                // numbering.
                request.Services.Add((int)service);
                // Stop and Start map to their own calls, and any other action value falls through
                // to a restart. For example, action Start with one service sends a one-element
                // request to StartServicesAsync.
                await (action == CommonInterfaces.IServiceRestart.ActionType.Stop ? client.StopServicesAsync(request)
                    : action == CommonInterfaces.IServiceRestart.ActionType.Start ? client.StartServicesAsync(request)
                    : client.RestartServicesAsync(request));
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(ExecuteCommand)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task RestartServices(IEnumerable<Services> Services)
        {
            try
            {

                ServicesRequest request = new();
                // Each enum value is cast to its integer, so a batch of three services becomes
                // three entries in the same order. An empty sequence still sends a request with no
                // entries. A null argument makes Select throw inside the try, so it is logged and
                // rethrown like a remote failure.
                request.Services.AddRange(Services.Select(x => (int)x));
                await client.RestartServicesAsync(request);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(RestartServices)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task StartServices(IEnumerable<Services> Services)
        {
            try
            {

                ServicesRequest request = new();
                // Same conversion and edge cases as RestartServices; only the remote call differs.
                request.Services.AddRange(Services.Select(x => (int)x));
                await client.StartServicesAsync(request);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(StartServices)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task StopServices(IEnumerable<Services> Services)
        {
            try
            {

                ServicesRequest request = new();
                request.Services.AddRange(Services.Select(x => (int)x));
                await client.StopServicesAsync(request);
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(StopServices)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }
    }
}
