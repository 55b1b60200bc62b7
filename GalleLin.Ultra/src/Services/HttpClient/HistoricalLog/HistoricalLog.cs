/*
 * Posts a historical-log request to the server's WebServices/HistoricalLog endpoint and hands back
 * the server's boolean answer, with the server URL read from GlobalData at each call.
 */
using Serilog;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HistoricalLog;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HistoricalLog
{
	/// <summary>
	/// Клиент работы с историческими логами на сервере
	/// </summary>
	public class HistoricalLog : IHistoricalLog
	{
		readonly ILoggerAdapter<HistoricalLog> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public HistoricalLog(ILoggerAdapter<HistoricalLog> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		public Task<bool> Get(HistoricalLogGet RequestData, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"this.GetFullName({RequestData.ToJson()})");
				// The last argument is 30, the whole seconds of a 30-second span; the task is
				// returned unawaited, so only exceptions raised while starting the request reach
				// the handlers below.
				return client.Post<bool>(globalData.Operator.ServerUrl, "WebServices/HistoricalLog", RequestData, null, token, (int)TimeSpan.FromSeconds(30).TotalSeconds);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult(false);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"this.GetFullName({RequestData.ToJson()})");
				throw;
			}
		}
	}
}
