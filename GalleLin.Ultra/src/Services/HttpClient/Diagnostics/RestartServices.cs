/*
 * Sends the chosen services to "WebServices/ServicesRestart" in one POST so the server restarts
 * them, logging the list as JSON before the call and with any error.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;

namespace GalleLin.Ultra.Services.HttpClient.Diagnostics;
public class RestartServices(ILoggerAdapter<RestartServices> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IRestartServices
{
	public Task Restart(IEnumerable<GalleLin.Common.Services> Services, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}({Services})", this.GetFullName(), Services.ToJson());
			// The service sequence itself is the request body, and the trailing argument is 30,
			// the whole seconds of a 30-second span.
			return client.Post
			(
				globalData.Operator.ServerUrl,
				"WebServices/ServicesRestart",
				Services,
				null,
				token,
				(int)TimeSpan.FromSeconds(30).TotalSeconds
			);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({Services})", this.GetFullName(), Services.ToJson());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

}
