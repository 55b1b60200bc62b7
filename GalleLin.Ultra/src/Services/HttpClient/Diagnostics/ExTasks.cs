/*
 * Fetches the list of ex-task types from the server's "WebServices/CommunicatorsRestart/ExTasks"
 * path with one GET, logging the call and logging then rethrowing errors.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;

namespace GalleLin.Ultra.Services.HttpClient.Diagnostics;

internal class ExTasks(ILoggerAdapter<ExTasks> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IExTasks
{
	public Task<IEnumerable<GalleLin.Common.ExTaskType>> GetList(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<IEnumerable<GalleLin.Common.ExTaskType>>
			(
				globalData.Operator.ServerUrl,
				"WebServices/CommunicatorsRestart/ExTasks",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			// A cancellation while starting yields an empty sequence; the cast makes the array
			// match the IEnumerable type the returned task must carry.
			return Task.FromResult(Array.Empty<GalleLin.Common.ExTaskType>() as IEnumerable<GalleLin.Common.ExTaskType>);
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
