/*
 * Lists, adds, updates and deletes blocked visitors on the operator's server, all through the
 * WebServices/VisitorsBlocked route under globalData.Operator.ServerUrl, which is read at call
 * time. Each method logs its call with the argument as JSON or as the ID. It awaits the client
 * with ConfigureAwait(false), so the continuation does not resume on a captured context. A
 * cancellation is swallowed and a neutral result is returned, while any other exception is logged
 * and rethrown. Add uses POST, Update uses PUT, and Delete uses DELETE.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders;

public class VisitorsBlocked : IVisitorsBlocked
{
	private readonly ILoggerAdapter<VisitorsBlocked> logger;
	private readonly GalleLin.Common.Interfaces.IHttpClient client;
	private readonly GlobalData globalData;

	public VisitorsBlocked(ILoggerAdapter<VisitorsBlocked> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
	{
		this.logger = logger;
		this.client = client;
		this.globalData = globalData;
	}

	public async Task<IEnumerable<VisitorBlocked>> GetList(CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			return await client.Get<IEnumerable<VisitorBlocked>>(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			// Cancellation gives an empty sequence, so callers can enumerate the result without a
			// null check.
			return Enumerable.Empty<VisitorBlocked>();
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	/// <summary>
	/// The server's reply is the ID of the added visitor.
	/// </summary>
	public async Task<int> Add(VisitorBlocked visitor, CancellationToken token = default(CancellationToken))
	{
		try
		{
			// The whole visitor is serialized into the log line, both here and again on error.
			logger.LogInformation($"{this.GetFullName()}({visitor.ToJson()})");
			return await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", visitor, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
			// A cancellation caught here returns the visitor's existing ID, as if it came from the
			// server.
			return visitor.ID;
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({visitor.ToJson()})");
			throw;
		}
	}

	/// <summary>
	/// The visitor is sent whole by PUT to the same route with no ID in the path, so its identity
	/// must be carried inside the object.
	/// </summary>
	public async Task Update(VisitorBlocked visitor, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({visitor.ToJson()})");
			// A cancellation is swallowed, so a completed task does not prove that the update
			// reached the server.
			await client.Put(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", visitor, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({visitor.ToJson()})");
			throw;
		}
	}

	public async Task Delete(int ID, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({ID})");
			// The ID is placed in the path, not the body, because this is a DELETE request.
			await client.Delete(globalData.Operator.ServerUrl, $"WebServices/VisitorsBlocked/{ID}", cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({ID})");
			// Rethrowing after logging leaves the caller to handle the failure.
			throw;
		}
	}
}
