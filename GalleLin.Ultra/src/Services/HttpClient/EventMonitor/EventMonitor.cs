/*
 * Talks to the server's event monitor: GetMessages POSTs query parameters and reads back an
 * EventMonitorMessage, WriteEventMessage posts an operator's text as an event, and DeleteAlarm
 * removes an alarm by its ID. GetMessages awaits its request, while the other two return the
 * client's task directly and pass no cancellation token.
 */
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;

namespace GalleLin.Ultra.Services.HttpClient.EventMonitor;
public class EventMonitor(ILoggerAdapter<EventMonitor> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IEventMonitor
{
	/// <summary>
	/// Because the request is awaited inside the try, a cancellation at any stage, including one
	/// that ends the request, is caught and turned into an empty EventMonitorMessage; other errors
	/// are logged and rethrown.
	/// </summary>
	public async Task<EventMonitorMessage> GetMessages(GetMessagesParam param, CancellationToken token)
	{
		try
		{
			logger.LogInformation("{Method}({param})", this.GetFullName(), param.ToJson());
			// The trailing argument is 30 seconds' worth, and ConfigureAwait(false) lets the
			// continuation run without returning to the caller's synchronization context.
			return await client.Post<EventMonitorMessage>
			(
				globalData.Operator.ServerUrl,
				"WebServices/EventMonitor",
				param,
				null,
				token,
				(int)TimeSpan.FromSeconds(30).TotalSeconds
			).ConfigureAwait(false);
		}
		catch (OperationCanceledException)
		{
			return new EventMonitorMessage();
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({param})", this.GetFullName(), param.ToJson());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}


	public Task WriteEventMessage(string message)
	{
		try
		{
			logger.LogInformation("{Method}({message})", this.GetFullName(), message);
			return client.Post
			(
				globalData.Operator.ServerUrl,
				"WebServices/EventMonitor/OperatorEvent",
				message
			);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({message})", this.GetFullName(), message);
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	/// <summary>
	/// With the default AlarmID of 0, the request goes to "WebServices/EventMonitor/0".
	/// </summary>
	public Task DeleteAlarm(int AlarmID = 0)
	{
		try
		{
			logger.LogInformation("{Method}({AlarmID})", this.GetFullName(), AlarmID);
			return client.Delete
			(
				globalData.Operator.ServerUrl,
				$"WebServices/EventMonitor/{AlarmID}"
			);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({AlarmID})", this.GetFullName(), AlarmID);
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}
}
