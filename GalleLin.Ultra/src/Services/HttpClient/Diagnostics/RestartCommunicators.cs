/*
 * Asks the server to restart the communicators described by a CommunicatorsToRestart model by
 * POSTing it to "WebServices/CommunicatorsRestart/RestartCommunicators", logging the model as JSON
 * before the call and again with any error.
 */
using GalleLin.ClientCommon.WebServiceModels.Diagnostics;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;

namespace GalleLin.Ultra.Services.HttpClient.Diagnostics;
public class RestartCommunicators(ILoggerAdapter<RestartCommunicators> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IRestartCommunicators
{
	public Task Restart(CommunicatorsToRestart model, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}({model})", this.GetFullName(), model.ToJson());
			// The final argument works out to 30: the TotalSeconds of a 30-second TimeSpan (30.0)
			// cast to int.
			return client.Post
			(
				globalData.Operator.ServerUrl,
				"WebServices/CommunicatorsRestart/RestartCommunicators",
				model,
				null,
				token,
				(int)TimeSpan.FromSeconds(30).TotalSeconds
			);
		}
		catch (OperationCanceledException)
		{
			// A cancellation while starting returns a finished task, so the caller sees no error.
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({model})", this.GetFullName(), model.ToJson());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

}
