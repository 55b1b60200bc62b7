/*
 * Wraps the server's card-format web service as read, add, update, delete-check and delete calls
 * under WebServices/Hardware/CardFormats. The base URL is read from the shared GlobalData operator
 * at each call, so a changed server address applies to the next request. Each method logs, passes
 * the work to the injected HTTP client, turns cancellation into an empty or silent result, and
 * logs then rethrows any other failure.
 */
using Serilog;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration
{
	public class CardFormats : ICardFormats
	{
		readonly ILoggerAdapter<CardFormats> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public CardFormats(ILoggerAdapter<CardFormats> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		#region Get
		public async Task<IEnumerable<CardFormat>> Get(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName());
				// Because the call is awaited, a cancelled request lands in the handler below and
				// the caller gets an empty sequence instead of an exception.
				return await client.Get<IEnumerable<CardFormat>>(globalData.Operator.ServerUrl, "WebServices/Hardware/CardFormats", null, token).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				return [];
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName());
				throw;
			}
		}
		#endregion

		#region Add
		public async Task Add(CardFormat cardFormat, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}({cardFormat.ToJson()}))");
				var data = cardFormat;
				// The card format is the POST body, and the integer the server answers with is
				// written into ID of data; a cancelled request leaves ID as it was.
				data.ID = await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/CardFormats", cardFormat, null, token).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{this.GetFullName()}({cardFormat.ToJson()}))");
				throw;
			}
		}
		#endregion

		#region Update
		public async Task Update(CardFormat cardFormat, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}({cardFormat.ToJson()}))");
				await client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/CardFormats", cardFormat, null, token).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{this.GetFullName()}({cardFormat.ToJson()}))");
				throw;
			}
		}
		#endregion

		#region CheckForDelete
		public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}({ID})");
				// The server text carries line breaks as the two-character escapes backslash-r and
				// backslash-n, and both are turned into real control characters: the four
				// characters a, backslash, n, b come back as a, a newline, b.
				return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/Hardware/CardFormats/{ID}/CheckForDelete", null, token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n", "\n");
			}
			catch (OperationCanceledException)
			{
				return "";
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{this.GetFullName()}({ID})");
				throw;
			}
		}
		#endregion

		#region Delete
		public Task Delete(int ID, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}({ID})");
				// Not awaited, so these handlers see only exceptions thrown while the request is
				// started; cancellation or failure inside the returned task reaches the caller's
				// await.
				return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/CardFormats/{ID}", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.CompletedTask;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{this.GetFullName()}({ID})");
				throw;
			}
		}
		#endregion
	}
}
