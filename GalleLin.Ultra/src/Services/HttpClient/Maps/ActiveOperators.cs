/*
 * Lists the operators the server reports as active and asks the server to log one of them off,
 * both on the WebServices/ActiveOperators path of the URL held in GlobalData. Neither method
 * awaits its request, so the catch blocks cover only failures thrown while the request is started;
 * later cancellation or errors surface at the caller's await.
 */
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Maps
{
	public class ActiveOperators : IActiveOperators
	{
		readonly ILoggerAdapter<ActiveOperators> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public ActiveOperators(ILoggerAdapter<ActiveOperators> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		public Task<IEnumerable<global::GalleLin.ClientCommon.WebServiceModels.Maps.ActiveOperator>> GetList(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + "()");
				return client.Get<IEnumerable<ActiveOperator>>(globalData.Operator.ServerUrl, "WebServices/ActiveOperators", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<ActiveOperator>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + "()");
				throw;
			}
		}

		public Task<bool> LogoffOperator(string LoginName, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + "()");
				// The login name travels as a named parameter of the DELETE rather than in the
				// path, and the bool result is whatever the server returns.
				var param = new Dictionary<string, string> { { "LoginName", LoginName } };
				return client.Delete<bool>(globalData.Operator.ServerUrl, "WebServices/ActiveOperators", param, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult(false);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + "()");
				throw;
			}
		}
	}
}
