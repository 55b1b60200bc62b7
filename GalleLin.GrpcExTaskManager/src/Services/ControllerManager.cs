/*
 * Serves the controller-manager gRPC calls. Each call logs its request as JSON, passes the
 * request's fields to the injected IExTaskManagerServer, and uses AutoMapper to turn results into
 * protobuf messages. Every method logs an exception with the method's full name and rethrows it,
 * so the failure reaches the gRPC caller instead of being swallowed. Calls with no result return
 * Empty only after the awaited server call has finished.
 */
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcExTaskManager.Services;

public class ControllerManager : GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerBase
{
    private readonly ILoggerAdapter<ControllerManager> _logger;
    private readonly IExTaskManagerServer _controllerManager;
    private readonly IMapper _mapper;

    public ControllerManager(ILoggerAdapter<ControllerManager> logger,
        IExTaskManagerServer controllerManager,
        IMapper mapper)
    {
        _logger = logger;
        _controllerManager = controllerManager;
        _mapper = mapper;
    }

    public override async Task<Empty> CompanyAdded(CompanyAddedRequest request, ServerCallContext context)
    {
        // The request is logged before the try block, so an exception thrown on this line skips
        // the error logging below.
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await _controllerManager.CompanyAdded(request.CompanyID);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            // Rethrowing with a bare throw keeps the original stack trace. This differs from
            // HardwareEventMessage's Send and CancelWaitMessage, which only log the error.
            throw;
        }
        return new Empty();
    }

    public override async Task<Empty> CompanyDeleted(CompanyDeletedRequest request, ServerCallContext context)
    {
        _logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            await _controllerManager.CompanyDeleted(request.CompanyID);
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
            // The repeated Commands field is mapped to a CommandMessage array in one call, using
            // the element mapping from the AutoMapper profile registered at startup. An empty list
            // becomes an empty array.
            await _controllerManager.SendCommandMessage(_mapper.Map<GalleLin.Common.CommandMessage[]>(request.Commands));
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
            var version = await _controllerManager.GetVersion();
            // The server's version object is converted to the protobuf ComponentVersion by the
            // registered profile, not copied field by field.
            return _mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion>(version);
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
            var versions = await _controllerManager.GetVersions(request.CompanyID);
            // The protobuf Versions field is a read-only repeated field, so the mapped array is
            // appended with AddRange rather than assigned.
            var response = new GetVersionsVersion();
            response.Versions.AddRange(_mapper.Map<GalleLin.Grpc.ControllerManager.ComponentVersion[]>(versions));
            return response;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
