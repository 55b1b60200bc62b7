/*
 * Reads and writes the automatic-import settings at the operator's server URL through the one
 * "WebServices/AutoImportConfig" path: Get issues a GET and Update a PUT of the whole settings
 * object. Each call logs its entry, logs and rethrows failures, and turns a cancellation raised
 * while starting the request into an empty result.
 */
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;

namespace GalleLin.Ultra.Services.HttpClient.DatabaseOperatrion;
public class AutoImportConfig(ILoggerAdapter<AutoImportConfig> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IAutoImportConfig
{
	/// <summary>
	/// The model type is written with its full namespace because, inside this class, the simple
	/// name AutoImportConfig refers to the class itself.
	/// </summary>
	public Task<GalleLin.ClientCommon.WebServiceModels.DbOperatrion.AutoImportConfig> Get(CancellationToken token = default)
	{
		// The client's task is returned without being awaited, so these handlers only see
		// exceptions thrown while the request is being started; a cancellation or failure that
		// ends the returned task reaches the caller's await instead.
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<GalleLin.ClientCommon.WebServiceModels.DbOperatrion.AutoImportConfig>
				(
					globalData.Operator.ServerUrl,
					"WebServices/AutoImportConfig",
					null,
					token
				);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(new GalleLin.ClientCommon.WebServiceModels.DbOperatrion.AutoImportConfig());
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	public Task Update(GalleLin.ClientCommon.WebServiceModels.DbOperatrion.AutoImportConfig config, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}({model})", this.GetFullName(), config.ToJson());
			return client.Put
			(
				globalData.Operator.ServerUrl,
				"WebServices/AutoImportConfig",
				config,
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			return Task.CompletedTask;
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}({model})", this.GetFullName(), config.ToJson());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}
}
