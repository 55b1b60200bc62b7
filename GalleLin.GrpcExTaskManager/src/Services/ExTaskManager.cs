/*
 * Handles the ex-task command gRPC call. The request is logged, mapped to a common ExTaskCommand,
 * run through IExTaskManagerServer, and the text reply is wrapped in a StringValue. Errors are
 * logged and rethrown.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ExTaskManagerServer;
using GalleLin.ServerCommon.Interfaces;
using static GalleLin.Grpc.ExTaskManagerServer.ExTaskManagerServer;

namespace GalleLin.GrpcExTaskManager.Services;

public class ExTaskManager : ExTaskManagerServerBase
{
    private readonly ILoggerAdapter<ExTaskManager> _logger;
    private readonly IExTaskManagerServer _exTaskManager;
    private readonly IMapper _mapper;

    public ExTaskManager(ILoggerAdapter<ExTaskManager> logger,
        IExTaskManagerServer exTaskManager,
        IMapper mapper)
    {
        _logger = logger;
        _exTaskManager = exTaskManager;
        _mapper = mapper;
    }

    public override async Task<StringValue> SendExTaskCommandMessage(ExTaskCommandMessage request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var responseMessage = await _exTaskManager.ExecuteExTaskCommandAsync(_mapper.Map<ExTaskCommand>(request));
            // Protobuf string fields do not accept null, so a null reply becomes an empty string.
            // Callers therefore cannot tell a null reply from an empty one.
            return new StringValue() { Value = responseMessage ?? string.Empty};
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
