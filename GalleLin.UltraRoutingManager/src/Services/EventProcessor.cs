/*
 * Serves the hardware-event protobuf contract inside the routing manager. Each RPC logs its
 * request, hands the data to the injected IEventProcessor, and logs and rethrows any failure. Send
 * converts the protobuf message with the mapper before passing it on, while WaitMessage builds its
 * reply by hand.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.Services.RoutingManager;
using static GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService;

namespace GalleLin.GrpcRoutingManager;

/// <summary>
/// gRPC endpoint of the routing manager for hardware events: each call is handed to the
/// routing manager's IEventProcessor (GalleLin.Services.RoutingManager). Stop stops that processor.
/// </summary>
public class EventProcessor : HardwareEventMessageServiceBase
{
    private readonly ILoggerAdapter<EventProcessor> _logger;
    private readonly IEventProcessor _eventProcessor;
    private readonly IMapper _mapper;

    public EventProcessor(ILoggerAdapter<EventProcessor> logger,
        IEventProcessor eventProcessor,
        IMapper mapper)
    {
        _logger = logger;
        _eventProcessor = eventProcessor;
        _mapper = mapper;
    }

    /// <summary>
    /// This delegates to the processor's Stop; it is not an RPC, so remote callers cannot reach it.
    /// </summary>
    public void Stop() => _eventProcessor.Stop();

    public override async Task<Empty> CancelWaitMessage(CancelWaitMessageRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // Only the customer ID is forwarded, and Empty is returned once the processor
            // completes without error.
            await _eventProcessor.CancelWaitMessage(request.CustomerID);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
        return new Empty();
    }

    public override async Task<Empty> Send(GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The mapping to the common HardwareEventMessage happens inside the try, so a mapping
            // failure is logged too.
            await _eventProcessor.Send(_mapper.Map<GalleLin.Common.HardwareEventMessage>(request));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
        return new Empty();
    }

    public override async Task<GalleLin.Grpc.HardwareEventMessageService.LastAlarmEvent> WaitMessage(WaitMessageRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The protobuf Duration timeout is converted to a TimeSpan, and the RPC stays open
            // until the processor's awaited result arrives.
            var lastAlarmEvent = await _eventProcessor.WaitMessage(request.CustomerID, request.EventID, request.AlarmHistoryID, request.Timeout.ToTimeSpan());
            // Only AlarmHistoryID and EventID are copied into the reply, field by field rather
            // than through the mapper.
            return new GalleLin.Grpc.HardwareEventMessageService.LastAlarmEvent() { AlarmHistoryID = lastAlarmEvent.AlarmHistoryID, EventID = lastAlarmEvent.EventID };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
