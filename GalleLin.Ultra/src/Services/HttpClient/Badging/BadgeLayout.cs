/*
 * Client for the server's badge layout web services. It downloads a named layout to a local file,
 * fetches the list of layout names, and uploads a layout file under a badge name. Each call reads
 * the server address from the shared GlobalData operator when the call runs, so a changed
 * ServerUrl applies to the next request. A cancellation ends a call quietly, with an empty result
 * where one is returned. Any other exception is logged and rethrown to the caller.
 */
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Badging;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Badging;

public class BadgeLayout : IBadgeLayout
{
	private const string _BaseEndPoint = "WebServices/BadgeLayout";

	private readonly ILoggerAdapter<BadgeLayout> logger;
	private readonly GalleLin.Common.Interfaces.IHttpClient client;
	private readonly GlobalData globalData;

	public BadgeLayout(ILoggerAdapter<BadgeLayout> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
	{
		this.logger = logger;
		this.client = client;
		this.globalData = globalData;
	}

	public async Task GetLayout(string layoutName, string filePath, CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			// The layout name is sent as a "layoutName" parameter and the response is written to
			// filePath. A cancelled download completes the task normally instead of faulting it.
			await client.GetReadAsFileAsync(globalData.Operator.ServerUrl, "WebServices/BadgeLayout/GetLayout", filePath, new Dictionary<string, string> { { "layoutName", layoutName } }, cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	public async Task<string[]> GetLayoutNames(CancellationToken token = default(CancellationToken))
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			return await client.Get<string[]>(globalData.Operator.ServerUrl, "WebServices/BadgeLayout/GetLayoutNames", cancellationToken: token);
		}
		catch (OperationCanceledException)
		{
			// On cancellation this returns an empty array rather than null, so callers can
			// enumerate the result directly.
			return await Task.FromResult(Array.Empty<string>());
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}

	public async Task SaveLayout(string badgeFilename, string badgeName, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation(this.GetFullName());
			var dictFile = new Dictionary<string, string>();
			dictFile["BadgeName"] = badgeName;
			// The file at badgeFilename is posted with a "BadgeName" value, and the
			// FileUploadResult response is not inspected. ConfigureAwait(false) keeps the
			// continuation off the caller's synchronization context.
			await client.PostFile<FileUploadResult>(globalData.Operator.ServerUrl, "WebServices/BadgeLayout/SaveLayout", badgeFilename, dictFile, cancellationToken: token).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception exception)
		{
			logger.LogError(exception, this.GetFullName());
			throw;
		}
	}
}
