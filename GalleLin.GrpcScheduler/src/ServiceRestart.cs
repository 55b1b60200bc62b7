/*
 * Each of the three calls logs its request as JSON and casts every value in request.Services to
 * GalleLin.Common.Services. It then awaits the matching IServiceRestart method with that sequence.
 * Failures are logged under the method name and rethrown, so the gRPC caller gets an error; on
 * success the caller gets Empty.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ServiceRestart;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

/// <summary>
/// gRPC endpoint that starts, stops or restarts services through IServiceRestart, resolved from the
/// provider on each call.
/// </summary>
public class ServiceRestart : Grpc.ServiceRestart.ServiceRestart.ServiceRestartBase
{
	private readonly ILoggerAdapter<ServiceRestart> logger;
	/// <summary>
	/// The provider is held instead of an IServiceRestart, so the restart service is looked up on
	/// each call rather than when this class is built.
	/// </summary>
	private readonly IServiceProvider serviceProvider;

	public ServiceRestart(ILoggerAdapter<ServiceRestart> logger, IServiceProvider serviceProvider)
	{
		this.logger = logger;
		this.serviceProvider = serviceProvider;
	}

	public async override Task<Empty> RestartServices(ServicesRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "RestartServices") + $"({request.ToJson()}); called");

		try
		{
			// GetService returns null when IServiceRestart is not registered; the resulting
			// NullReferenceException is caught, logged and rethrown like any other error.
			await serviceProvider.GetService<IServiceRestart>().RestartServices(request.Services.Select(x => (GalleLin.Common.Services)x));
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "RestartServices"));
			// A bare throw keeps the original stack trace.
			throw;
		}

		return new Empty();
	}

	public async override Task<Empty> StartServices(ServicesRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "StartServices") + $"({request.ToJson()}); called");

		try
		{
			await serviceProvider.GetService<IServiceRestart>().StartServices(request.Services.Select(x => (GalleLin.Common.Services)x));
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "StartServices"));
			throw;
		}

		return new Empty();
	}

	public async override Task<Empty> StopServices(ServicesRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "StopServices") + $"({request.ToJson()}); called");

		try
		{
			await serviceProvider.GetService<IServiceRestart>().StopServices(request.Services.Select(x => (GalleLin.Common.Services)x));
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "StopServices"));
			throw;
		}
		// Empty is returned only after StopServices has completed without throwing.
		return new Empty();
	}
}
