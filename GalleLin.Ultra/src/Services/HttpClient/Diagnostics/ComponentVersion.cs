/*
 * Fetches the component version list from the signed-in operator's ServerUrl. The task is returned
 * without await, so the catches only see failures raised while the request is being started; later
 * cancellations or errors reach the caller through the task unlogged.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;

namespace GalleLin.Ultra.Services.HttpClient.Diagnostics;
/// <summary>
/// Reads the component version list from the server.
/// </summary>
public class ComponentVersion(ILoggerAdapter<ComponentVersion> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IComponentVersion
{
	public Task<IEnumerable<GalleLin.Common.ComponentVersion>> Get(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			// The last argument works out to 30, from TimeSpan.FromSeconds(30).TotalSeconds cast
			// to int.
			return client.Get<IEnumerable<GalleLin.Common.ComponentVersion>>
			(
				globalData.Operator.ServerUrl,
				"WebServices/ComponentVersion",
				null,
				token,
				(int)TimeSpan.FromSeconds(30).TotalSeconds
			);
		}
		catch (OperationCanceledException)
		{
			// An early cancel yields an empty sequence, never null.
			return Task.FromResult(Array.Empty<GalleLin.Common.ComponentVersion>() as IEnumerable<GalleLin.Common.ComponentVersion>);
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
