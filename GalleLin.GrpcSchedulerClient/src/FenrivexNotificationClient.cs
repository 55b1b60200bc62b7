/*
 * Forwards company-level notification calls to a remote gRPC service and returns the results in
 * the form the IFenrivexNotification interface expects. The constructor takes the named client
 * from the factory once. Each remote method builds one request message from its arguments and
 * awaits the reply. On any exception, the method logs it and rethrows it. Start, Stop,
 * StopFenrivexClient and TimerAction do no remote work.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using UltraGrpcFenrivexNotification = GalleLin.Grpc.FenrivexNotification.FenrivexNotification;

namespace GalleLin.GrpcSchedulerClient
{
    public class FenrivexNotificationClient : IFenrivexNotification
    {
        private readonly ILoggerAdapter<FenrivexNotificationClient> logger;
        /// <summary>
        /// Created once per instance in the constructor and reused by every call, so all requests
        /// from one instance share the factory's named configuration.
        /// </summary>
        private readonly UltraGrpcFenrivexNotification.FenrivexNotificationClient client;

        public FenrivexNotificationClient(ILoggerAdapter<FenrivexNotificationClient> logger, GrpcClientFactory grpcClientFactory)
        {
            this.logger = logger;
            // The name must match the "SC_FENRIVEX" registration.
            client = grpcClientFactory.CreateClient<UltraGrpcFenrivexNotification.FenrivexNotificationClient>("SC_FENRIVEX");
        }

        public async Task CardSynchronize(int CompanyID)
        {
            try
            {
                await client.CardSynchronizeAsync(new Grpc.FenrivexNotification.CardSynchronizeRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                // Any exception, including an RpcException from the remote side, is passed to
                // TryGetException, which may hand back a different exception object; the one it
                // returns is what gets logged.
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(CardSynchronize)));
                // When the same instance comes back, the bare throw keeps the original stack
                // trace; a replacement is thrown as a new exception instead. The same pattern
                // closes every remote method in these files.
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task<bool> IsConnected(int CompanyID)
        {
            try
            {
                Grpc.FenrivexNotification.IsConnectedResponse response = await client.IsConnectedAsync(new Grpc.FenrivexNotification.IsConnectedRequest() { CompanyID = CompanyID });
                // Result is read straight from the reply, so a reply with the field unset yields
                // false, the protobuf default.
                return response.Result;
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(IsConnected)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public async Task Restart()
        {
            try
            {
                // Restart carries no company, so it sends the empty well-known message.
                await client.RestartAsync(new Empty());
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(Restart)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        /// <summary>
        /// Start, Stop and StopFenrivexClient finish at once and make no remote call.
        /// </summary>
        public Task Start()
        {
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            return Task.CompletedTask;
        }

        public Task StopFenrivexClient(int CompanyID)
        {
            return Task.CompletedTask;
        }

        public async Task TickedChanged(int CompanyID)
        {
            try
            {
                await client.TickedChangedAsync(new Grpc.FenrivexNotification.TickedChangedRequest() { CompanyID = CompanyID });
            }
            catch (Exception ex)
            {
                Exception exout = ExceptionHandlerExtention.TryGetException(this, ex);
                logger.LogError(exout, Helpers.GetMethodFullName(this, nameof(TickedChanged)));
                if (exout == ex)
                    throw;
                else
                    throw exout;
            }
        }

        public void TimerAction()
        {

        }
    }
}
