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

	/// <summary>
	/// Most methods here return the client task without awaiting it. Only exceptions thrown before
	/// the task is returned reach these catch blocks. Cancellation during the request surfaces to
	/// the caller.
	/// </summary>
	public Task<IEnumerable<VisitorBlocked>> GetList(CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			return client.Get<IEnumerable<VisitorBlocked>>(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(Enumerable.Empty<VisitorBlocked>());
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
	public Task<int> Add(VisitorBlocked visitor, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({visitor.ToJson()})");
			return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", visitor, cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
			// A cancellation caught here returns the visitor's existing ID, as if it came from the
			// server.
			return Task.FromResult(visitor.ID);
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({visitor.ToJson()})");
			throw;
		}
	}

	public Task Update(VisitorBlocked visitor, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({visitor.ToJson()})");
			return client.Put(globalData.Operator.ServerUrl, "WebServices/VisitorsBlocked", visitor, cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({visitor.ToJson()})");
			throw;
		}
	}

	public Task Delete(int ID, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation($"{this.GetFullName()}({ID})");
			// The ID is placed in the path, not the body, because this is a DELETE request.
			return client.Delete(globalData.Operator.ServerUrl, $"WebServices/VisitorsBlocked/{ID}", cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
		catch (Exception exception)
		{
			logger.LogError(exception, $"{this.GetFullName()}({ID})");
			throw;
		}
	}
}
