/*
 * Implements IHardwareEventMessage by forwarding sends, waits and wait cancellations to the
 * hardware event gRPC service. Unlike ExTaskManager, it creates its RM_Extask_Client client once
 * in the constructor and reuses it for every call. Each method builds the generated request and
 * awaits the call. On failure it translates, logs and rethrows the exception in the same way as
 * ExTaskManager.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using AutoMapper;
using Grpc.Net.ClientFactory;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcExTaskManagerClient
{
    public class HardwareEventMessageClient: IHardwareEventMessage
    {
        private readonly ILoggerAdapter<HardwareEventMessageClient> logger;
        private readonly IMapper mapper;
        private readonly GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceClient client;
        public HardwareEventMessageClient(ILoggerAdapter<HardwareEventMessageClient> logger, GrpcClientFactory grpcClientFactory, IMapper mapper)
        {
            this.logger = logger;
            this.mapper = mapper;
            // The factory is asked only once, here, and the resulting client is shared by all
            // three methods.
            client = grpcClientFactory.CreateClient<Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceClient>("RM_Extask_Client");
        }

        public async Task CancelWaitMessage(int CustomerID)
        {
            try
            {
                await client.CancelWaitMessageAsync(new GalleLin.Grpc.HardwareEventMessageService.CancelWaitMessageRequest { CustomerID = CustomerID });
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task Send(GalleLin.Common.HardwareEventMessage Message)
        {
            try
            {
                await client.SendAsync(mapper.Map<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage>(Message));
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }

        public async Task<LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, TimeSpan timeout)
        {
            try
            {
                // The timeout travels inside the request as a protobuf Duration: for example,
                // TimeSpan.FromSeconds(30) becomes 30 seconds and 0 nanos. No gRPC deadline is set
                // on the call itself, and the conversion runs inside the try, so its failures are
                // logged and rethrown like call failures.
                var ret = await client.WaitMessageAsync(new GalleLin.Grpc.HardwareEventMessageService.WaitMessageRequest 
                { AlarmHistoryID = AlarmHistoryID, CustomerID = CustomerID, EventID = EventID, Timeout = Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(timeout) });
                // The result is built by hand from the reply's AlarmHistoryID and EventID instead
                // of through AutoMapper.
                return new LastAlarmEvent { AlarmHistoryID = ret.AlarmHistoryID, EventID = ret.EventID };
            }
            catch (Exception ex)
            {
                var exc = this.TryGetException(ex);
                logger.LogError(exc, Helpers.GetMethodFullName(this));
                if (exc == ex)
                    throw;
                throw exc;
            }
        }
    }
}
