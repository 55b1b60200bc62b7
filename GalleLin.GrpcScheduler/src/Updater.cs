/*
 * Serves update requests over gRPC by resolving IUpdater from the service provider on every call
 * instead of holding one, so each RPC gets whatever instance the registration yields at that
 * moment. Each handler logs the request as JSON, passes the file name to the matching IUpdater
 * method, and wraps the awaited value in the response's Result; failures are logged and rethrown.
 * Unlike the other two services, it has no Start, Stop or TimerAction hooks.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.Updater;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

public class Updater : Grpc.Updater.Updater.UpdaterBase
{
	private readonly ILoggerAdapter<Updater> logger;
	private readonly IServiceProvider serviceProvider;

	public Updater(ILoggerAdapter<Updater> logger, IServiceProvider serviceProvider)
	{
		this.logger = logger;
		this.serviceProvider = serviceProvider;
	}

	public async override Task<GetResultResponse> GetResult(GetResultRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "GetResult") + $"({request.ToJson()}); called");

		try
		{
			// GetService returns null when IUpdater is not registered; the next line would then
			// throw, and the catch logs and rethrows that exception.
			var updater = serviceProvider.GetService<IUpdater>();

			return new GetResultResponse() { Result = await updater.GetResult(request.FileName) };
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "GetResult"));
			throw;
		}
	}

	public async override Task<IsUpdateFinishedResponse> IsUpdateFinished(IsUpdateFinishedRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "IsUpdateFinished") + $"({request.ToJson()}); called");

		try
		{
			var updater = serviceProvider.GetService<IUpdater>();

			return new IsUpdateFinishedResponse() { Result = await updater.IsUpdateFinished(request.FileName) };
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "IsUpdateFinished"));
			throw;
		}
	}

	public async override Task<StartUpdateResponse> StartUpdate(StartUpdateRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "StartUpdate") + $"({request.ToJson()}); called");

		try
		{
			var updater = serviceProvider.GetService<IUpdater>();

			// This request carries UpdateFile, not the FileName used by the other two.
			return new StartUpdateResponse() { Result = await updater.StartUpdate(request.UpdateFile) };
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "StartUpdate"));
			throw;
		}
	}
}
