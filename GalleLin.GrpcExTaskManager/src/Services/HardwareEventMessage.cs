/*
 * Passes hardware event messages from gRPC to IExTaskManagerServer. Send forwards a mapped event.
 * WaitMessage passes a customer, event, alarm-history ID and timeout to the server and returns the
 * alarm event it gets back. CancelWaitMessage passes a customer ID to the server. Send and
 * CancelWaitMessage log exceptions but still return Empty, so the caller gets a normal reply even
 * when the server call failed. WaitMessage logs the exception and then rethrows it.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using static GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService;

namespace GalleLin.GrpcExTaskManager.Services;

public class HardwareEventMessage : HardwareEventMessageServiceBase
{
    private readonly ILoggerAdapter<HardwareEventMessage> _logger;
    private readonly IExTaskManagerServer _hardwareEventMessage;
    private readonly IMapper _mapper;

    public HardwareEventMessage(ILoggerAdapter<HardwareEventMessage> logger,
        IExTaskManagerServer hardwareEventMessage,
        IMapper mapper)
    {
        _logger = logger;
        _hardwareEventMessage = hardwareEventMessage;
        _mapper = mapper;
    }

    public override async Task<Empty> CancelWaitMessage(CancelWaitMessageRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await _hardwareEventMessage.CancelWaitMessage(request.CustomerID);
        }
        catch (Exception ex)
        {
            // There is no rethrow here, so the error is only logged and the method goes on to
            // return Empty.
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
        }
        return new Empty();
    }

    public override async Task<Empty> Send(GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await _hardwareEventMessage.Send(_mapper.Map<GalleLin.Common.HardwareEventMessage>(request));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
        }
        return new Empty();
    }

    public override async Task<GalleLin.Grpc.HardwareEventMessageService.LastAlarmEvent> WaitMessage(WaitMessageRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The protobuf Duration timeout becomes a TimeSpan through ToTimeSpan. The three IDs
            // are passed through unchanged.
            var lastAlarmEvent = await _hardwareEventMessage.WaitMessage(request.CustomerID, request.EventID, request.AlarmHistoryID, request.Timeout.ToTimeSpan());
            // Only AlarmHistoryID and EventID are copied into the reply, and they are set by hand
            // rather than through the mapper.
            return new GalleLin.Grpc.HardwareEventMessageService.LastAlarmEvent() { AlarmHistoryID = lastAlarmEvent.AlarmHistoryID, EventID = lastAlarmEvent.EventID };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
