/*
 * Client for visitor-related server calls. It fetches tenant limits for a cardholder or a visitor,
 * server-generated visitor identifier values, and the list of badge card expirations. Each call
 * logs its name, uses the GlobalData operator's ServerUrl read when the call runs, and awaits
 * without resuming on the caller's context. A cancellation returns an empty or default-constructed
 * result instead of throwing. Other exceptions are logged and rethrown.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders;

public class VisitorTenants : IVisitorTenants
{
	private readonly ILoggerAdapter<VisitorTenants> logger;
	private readonly GalleLin.Common.Interfaces.IHttpClient client;
	private readonly GlobalData globalData;

	public VisitorTenants(ILoggerAdapter<VisitorTenants> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
	{
		this.logger = logger;
		this.client = client;
		this.globalData = globalData;
	}

	public async Task<VisitorTenantLimits> GetLimits(int? CardholderID, int? VisitorID, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({CardholderID}, {VisitorID})");
			// CardholderID takes precedence: when both IDs are set, only the cardholder route is
			// requested. VisitorID is used only when CardholderID is null. For example, (null, 7)
			// requests "visitor/7", and (null, null) requests the visitor route with an empty
			// final segment.
			if (CardholderID.HasValue)
			{
				return await client.Get<VisitorTenantLimits>(globalData.Operator.ServerUrl, $"WebServices/VisitorTenants/cardholder/{CardholderID}", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
			}
			return await client.Get<VisitorTenantLimits>(globalData.Operator.ServerUrl, $"WebServices/VisitorTenants/visitor/{VisitorID}", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			// A cancellation caught here returns default limits, not an exception.
			return new VisitorTenantLimits();
		}
		catch (Exception exception)
		{
			// The error entry carries only the method name, without the two IDs that the
			// information entry records.
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	public async Task<VisitorGeneratedValues> GenerateIDAsync(bool GenerateEmployeeID, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			// The flag only chooses the route suffix: true requests "api/VisitorManagement/1" and
			// false requests "api/VisitorManagement/0".
			return await client.Get<VisitorGeneratedValues>(globalData.Operator.ServerUrl, GenerateEmployeeID ? "api/VisitorManagement/1" : "api/VisitorManagement/0", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			return new VisitorGeneratedValues();
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	public async Task<IEnumerable<BadgeCardExpiration>> Get_BadgeCardExpirationAsync(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			return await client.Get<IEnumerable<BadgeCardExpiration>>(globalData.Operator.ServerUrl, "api/BadgeCardExpirations", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			// A cancelled request yields an empty sequence rather than null, so callers can
			// iterate the result without a check.
			return Enumerable.Empty<BadgeCardExpiration>();
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}
}
