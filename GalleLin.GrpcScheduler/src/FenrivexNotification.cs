/*
 * Exposes the notification link as a gRPC service. Each RPC handler logs its request as JSON,
 * forwards the company ID (or nothing, for Restart) to the injected IFenrivexNotification, and
 * wraps the outcome in the matching protobuf response. Failures are logged with the exception and
 * rethrown, so the gRPC runtime reports an error status to the caller instead of a reply. Start,
 * Stop and TimerAction take no ServerCallContext and override nothing; they pass straight through
 * to the same injected object the RPCs use.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.FenrivexNotification;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

/// <summary>
/// gRPC endpoint for the notification link; each call passes through to IFenrivexNotification after
/// being logged.
/// </summary>
public class FenrivexNotification : Grpc.FenrivexNotification.FenrivexNotification.FenrivexNotificationBase, IService, IStartStop
{
	private readonly ILoggerAdapter<FenrivexNotification> logger;
	/// <summary>
	/// All work is delegated to this object; the class keeps no state beyond the two injected
	/// references.
	/// </summary>
	private readonly IFenrivexNotification fenrivexNotification;

	public FenrivexNotification(ILoggerAdapter<FenrivexNotification> logger, IFenrivexNotification fenrivexNotification)
	{
		this.logger = logger;
		this.fenrivexNotification = fenrivexNotification;
	}

	public async override Task<IsConnectedResponse> IsConnected(IsConnectedRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "IsConnected") + $"({request.ToJson()}); called");

		try
		{
			// Awaiting inside the try means a failure of the asynchronous call also lands in the
			// catch, not only a synchronous throw.
			return new IsConnectedResponse() { Result = await fenrivexNotification.IsConnected(request.CompanyID) };
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "IsConnected"));
			// A bare throw keeps the original stack trace after logging.
			throw;
		}
	}

	public Task Start()
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "Start") + $"(); called");

		return fenrivexNotification.Start();
	}

	public Task Stop()
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "Stop") + $"(); called");

		return fenrivexNotification.Stop();
	}

	public async override Task<Empty> TickedChanged(TickedChangedRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "TickedChanged") + $"({request.ToJson()}); called");

		try
		{
			await fenrivexNotification.TickedChanged(request.CompanyID);

			return new Empty();
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "TickedChanged"));
			throw;
		}
	}

	public void TimerAction()
	{
		// Logged at Trace, lower than the Information level the RPC handlers use; with no try
		// here, an exception from the inner call reaches the caller unlogged.
		logger.LogTrace(Helpers.GetMethodFullName(this, "TimerAction") + $"(); called");

		fenrivexNotification.TimerAction();
	}

	public async override Task<Empty> CardSynchronize(CardSynchronizeRequest request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "CardSynchronize") + $"({request.ToJson()}); called");

		try
		{
			await fenrivexNotification.CardSynchronize(request.CompanyID);

			return new Empty();
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "CardSynchronize"));
			throw;
		}
	}

	public async override Task<Empty> Restart(Empty request, ServerCallContext context)
	{
		logger.LogInformation(Helpers.GetMethodFullName(this, "Restart") + $"(); called");

		try
		{
			await fenrivexNotification.Restart();

			return new Empty();
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, "Restart"));
			throw;
		}
	}
}
