/*
 * Exposes schedule and company change events as a gRPC service that forwards each request's IDs to
 * the injected ISchedule. Each handler logs the request as JSON and awaits the matching ISchedule
 * method inside a try. Failures are logged and rethrown to the gRPC runtime. An empty message is
 * returned only on success. ScheduleChanged and ScheduleDeleted share ScheduleRequest and pass
 * both company and schedule IDs. CompanyAdded and CompanyDeleted share CompanyRequest.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.Scheduler;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

public class Scheduler : Grpc.Scheduler.Scheduler.SchedulerBase, IService, IStartStop
{
	private readonly ILoggerAdapter<Scheduler> logger;
	/// <summary>
	/// Every RPC and lifecycle hook goes to this one object.
	/// </summary>
	private readonly ISchedule scheduleHolder;

	public Scheduler(ILoggerAdapter<Scheduler> logger, ISchedule scheduleHolder)
	{
		this.logger = logger;
		this.scheduleHolder = scheduleHolder;
	}

	public async override Task<Empty> ScheduleChanged(ScheduleRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "ScheduleChanged") + $"({request.ToJson()}); called");

		try
		{
			await scheduleHolder.ScheduleChanged(request.CompanyID, request.ScheduleID);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "ScheduleChanged"));
			throw;
		}

		// Reached only if the awaited call did not throw, since the catch always rethrows.
		return new Empty();
	}

	public async override Task<Empty> CompanyAdded(CompanyRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "CompanyAdded") + $"({request.ToJson()}); called");

		try
		{
			await scheduleHolder.CompanyAdded(request.CompanyID);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "CompanyAdded"));
			throw;
		}

		return new Empty();
	}

	public async override Task<Empty> CompanyDeleted(CompanyRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "CompanyDeleted") + $"({request.ToJson()}); called");

		try
		{
			await scheduleHolder.CompanyDeleted(request.CompanyID);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "CompanyDeleted"));
			throw;
		}

		return new Empty();
	}

	public async override Task<Empty> EmergencyModeChanged(EmergencyModeRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "EmergencyModeChanged") + $"({request.ToJson()}); called");

		try
		{
			// Both fields are cast to the enums, and a C# enum cast checks no range: a CommandID
			// of 7 becomes (HardwareCommands)7 even if no member has that value, and ISchedule
			// receives it unchanged.
			await scheduleHolder.EmergencyModeChanged((HardwareCommands)request.CommandID, request.CompanyID, request.ObjectID, (ObjectType)request.ObjectType);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "EmergencyModeChanged"));
			throw;
		}

		return new Empty();
	}

	public async override Task<Empty> ScheduleDeleted(ScheduleRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "ScheduleDeleted") + $"({request.ToJson()}); called");

		try
		{
			await scheduleHolder.ScheduleDeleted(request.CompanyID, request.ScheduleID);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "ScheduleDeleted"));
			throw;
		}

		return new Empty();
	}

	public Task Start()
	{
		// Start, Stop and TimerAction pass straight to the holder with no logging and no try, so a
		// failure reaches the caller unlogged.
		return scheduleHolder.Start();
	}

	public Task Stop()
	{
		return scheduleHolder.Stop();
	}

	public void TimerAction()
	{
		scheduleHolder.TimerAction();
	}
}
