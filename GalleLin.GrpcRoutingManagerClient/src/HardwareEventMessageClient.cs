/*
 * Implements IHardwareEventMessage as a gRPC client of the hardware event message service, reached
 * through the named client "RM_RM_Client". Send forwards a mapped event. WaitMessage sends
 * customer, event and alarm-history IDs with a timeout and returns the two IDs from the reply.
 * CancelWaitMessage sends a cancel request keyed by customer ID. Errors follow the same translate,
 * log and rethrow path as ControllerManager, using the shared TryGetException extension.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.ClientFactory;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcRoutingManagerClient
{
    public class HardwareEventMessageClient : IHardwareEventMessage
    {
        private readonly ILoggerAdapter<HardwareEventMessageClient> logger;
        private readonly GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceClient client;
        private readonly IMapper mapper;
        public HardwareEventMessageClient(ILoggerAdapter<HardwareEventMessageClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            // This name must match the "RM_RM_Client" registration in
            // AddUltraRoutingManagerClient.
            client = grpcClientFactory.CreateClient<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceClient>("RM_RM_Client");
            this.mapper = mapper;
        }

        public async Task CancelWaitMessage(int CustomerID)
        {
            try
            {
                await client.CancelWaitMessageAsync(new CancelWaitMessageRequest() { CustomerID = CustomerID });

            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }

        public async Task Send(GalleLin.Common.HardwareEventMessage Message)
        {
            try
            {
                // The Common message is mapped to its protobuf counterpart, so the AutoMapper
                // profile registered for this assembly must define this type pair.
                await client.SendAsync(mapper.Map<GalleLin.Common.HardwareEventMessage, GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage>(Message));

            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }

        public async Task<GalleLin.ServerCommon.Interfaces.LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, System.TimeSpan timeout)
        {
            try
            {
                // The TimeSpan is converted to a protobuf Duration inside the try block, so a
                // failing conversion also goes through the logging and rethrow path.
                var resp = await client.WaitMessageAsync(new WaitMessageRequest()
                {
                    AlarmHistoryID = AlarmHistoryID,
                    CustomerID = CustomerID,
                    EventID = EventID,
                    Timeout = Duration.FromTimeSpan(timeout)
                });
                // Only the two IDs are copied by hand from the reply into LastAlarmEvent;
                // AutoMapper is not used for this result.
                return new GalleLin.ServerCommon.Interfaces.LastAlarmEvent()
                {
                    AlarmHistoryID = resp.AlarmHistoryID,
                    EventID = resp.EventID
                };
            }
            catch (System.Exception ex)
            {
                var rtex = this.TryGetException(ex);
                logger.LogError(rtex, Helpers.GetMethodFullName(this));
                if (rtex == ex)
                    throw;
                else
                    throw rtex;
            }
        }
    }
}
