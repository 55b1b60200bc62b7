/*
 * Serves the ControllerManager protobuf contract inside the routing manager, so callers of that
 * contract can reach it here. Every RPC follows the same path: it logs the request as JSON,
 * converts protobuf input with the injected mapper where needed, and awaits the matching
 * ICommandProcessor method. It then replies with Empty or a mapped version. Any exception is
 * logged under the method's full name and rethrown unchanged.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.Services.RoutingManager;

namespace GalleLin.GrpcRoutingManager;

/// <summary>
/// gRPC endpoint of the routing manager for commands, companies and versions: each call is handed
/// to the routing manager's ICommandProcessor (GalleLin.Services.RoutingManager). Stop stops that processor.
/// </summary>
public class CommandProcessor : GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerBase
{
    private readonly ILoggerAdapter<CommandProcessor> _logger;
    private readonly ICommandProcessor _commandProcessor;
    private readonly IMapper _mapper;

    public CommandProcessor(ILoggerAdapter<CommandProcessor> logger,
        ICommandProcessor commandProcessor,
        IMapper mapper)
    {
        _logger = logger;
        _commandProcessor = commandProcessor;
        _mapper = mapper;
    }

    /// <summary>
    /// This is a plain method, not an RPC, so remote callers cannot reach it; it only passes the
    /// call to the processor's Stop.
    /// </summary>
    public void Stop() => _commandProcessor.Stop();

    public override async Task<Empty> CompanyAdded(CompanyAddedRequest request, ServerCallContext context)
    {
        // Logging happens before the try, so the catch below does not catch or log a failure while
        // serializing the request.
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The company ID is passed on as it arrives; this layer does not validate it.
            await _commandProcessor.CompanyAdded(request.CompanyID);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            // A bare throw keeps the original stack trace and lets the exception propagate to the
            // gRPC pipeline.
            throw;
        }
        return new Empty();
    }

    public override async Task<Empty> CompanyDeleted(CompanyDeletedRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await _commandProcessor.CompanyDeleted(request.CompanyID);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
        return new Empty();
    }

    public override async Task<Empty> SendCommandMessage(SendCommandMessageRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The mapping runs inside the try, so a conversion failure is logged the same way as a
            // processor failure.
            await _commandProcessor.SendCommandMessage(_mapper.Map<GalleLin.Common.CommandMessage[]>(request.Commands));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
        return new Empty();
    }

    public override async Task<GalleLin.Grpc.ControllerManager.ComponentVersion> GetVersion(Empty request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            return _mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion>(await _commandProcessor.GetVersion());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }

    public override async Task<GetVersionsVersion> GetVersions(GetVersionsRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var response = new GetVersionsVersion();
            // The processor result is awaited, mapped to an array and appended to the read-only
            // repeated Versions field. Zero versions give an empty but valid reply.
            response.Versions.AddRange(_mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion[]>(await _commandProcessor.GetVersions(request.CompanyID)));
            return response;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
