/*
 * Both methods use the operator's server URL: IsConnected reads a boolean with a GET, and Restart
 * sends a POST with no body. Each logs before the call and logs then rethrows failures.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;

namespace GalleLin.Ultra.Services.HttpClient.Diagnostics;
/// <summary>
/// Reads the connection state of the mobile connector and restarts it, both on the same
/// "WebServices/FENRIVEX" path.
/// </summary>
public class FENRIVEX(ILoggerAdapter<FENRIVEX> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IUMC
{
	public Task<bool> IsConnected(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<bool>
			(
				globalData.Operator.ServerUrl,
				"WebServices/FENRIVEX",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			// A cancellation raised while starting the request is reported as not connected rather
			// than as an error.
			return Task.FromResult(false);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	public Task Restart(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			// The body and the following argument are both null, so the restart is triggered by
			// the path and verb alone.
			return client.Post
			(
				globalData.Operator.ServerUrl,
				"WebServices/FENRIVEX",
				null,
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			// Restart has no result, so a cancellation while starting just hands back a finished
			// task.
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}


}
