/*
 * Saves image-verification settings by PUTting them to "WebServices/ImageVerificationSettings" and
 * awaiting the result, logging the settings as JSON before the call and with any error.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;

namespace GalleLin.Ultra.Services.HttpClient.EventMonitor;
public class ImageVerification(ILoggerAdapter<ImageVerification> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IImageVerification
{
	public async Task Update(ImageVerificationSettings settings, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}({settings})", this.GetFullName(), settings.ToJson());
			// Awaiting here means a cancellation at any stage of the request is caught by the
			// empty handler below and the method completes normally, while other failures are
			// logged and rethrown.
			await client.Put
			(
				globalData.Operator.ServerUrl,
				"WebServices/ImageVerificationSettings",
				settings,
				null,
				token
			).ConfigureAwait(false);
		}
		catch (OperationCanceledException)
		{
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({settings})", this.GetFullName(), settings.ToJson());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}
}
