/*
 * Fetches from the server the list of report types and the list of report categories, two plain
 * GET calls under WebServices/Reports on the URL held in GlobalData. Both return the client's task
 * unawaited, so the empty-list fallbacks apply only if cancellation is thrown while the request is
 * started; cancellation or failure inside the task goes to the caller.
 */
using Serilog;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Reports
{
	/// <summary>
	/// Клиент работы с типами отчетов на сервере
	/// </summary>
	public class ReportTypes : Interfaces.ServerClient.Reports.IReportTypes
	{
		readonly ILoggerAdapter<ReportTypes> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public ReportTypes(ILoggerAdapter<ReportTypes> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		#region Get
		/// <summary>
		/// Список типов отчетов
		/// </summary>
		public Task<IEnumerable<ReportType>> GetList(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName());
				// The list comes back as whatever sequence the server sends; it is not sorted or
				// filtered here.
				return client.Get<IEnumerable<ReportType>>(globalData.Operator.ServerUrl, "WebServices/Reports/Types", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<ReportType>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName());
				throw;
			}
		}

		public Task<IEnumerable<ReportCategory>> CategoriesGetList(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName());
				return client.Get<IEnumerable<ReportCategory>>(globalData.Operator.ServerUrl, "WebServices/Reports/Categories", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<ReportCategory>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName());
				throw;
			}
		}
		#endregion
	}
}
