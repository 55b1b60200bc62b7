/*
 * Reads dashboard data from the server's "WebServices/Dashboard" paths with GET requests: event
 * and invalid-user statistics over an interval, device status, disk and database sizes, devices
 * filtered by type and status, and card statistics. Numbers and enums are written into the path,
 * enums as their integer values, and a proLongSession entry is sent for the device and card
 * lookups. Every method logs its name, logs then rethrows failures, and answers a cancellation
 * raised while starting the request with an empty object or sequence.
 */
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Common;

namespace GalleLin.Ultra.Services.HttpClient.EventMonitor;
public class Dashboard(ILoggerAdapter<Dashboard> logger, GalleLin.Common.Interfaces.IHttpClient client, Models.GlobalData globalData) : IDashboard
{
	/// <summary>
	/// Interval goes straight into the last path segment, so an interval of 7 requests
	/// "WebServices/Dashboard/Statistics/Events/7"; the interval itself is not logged.
	/// </summary>
	public Task<IEnumerable<DashboardEventsStat>> EventStatistics_Get(int Interval, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<IEnumerable<DashboardEventsStat>>
			(
				globalData.Operator.ServerUrl,
				$"WebServices/Dashboard/Statistics/Events/{Interval}",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(Array.Empty<DashboardEventsStat>() as IEnumerable<DashboardEventsStat>);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	/// <summary>
	/// Same shape as EventStatistics_Get, but against the InvalidUser statistics path.
	/// </summary>
	public Task<IEnumerable<DashboardEventsStat>> InvalidUserStatistics_Get(int Interval, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<IEnumerable<DashboardEventsStat>>
			(
				globalData.Operator.ServerUrl,
				$"WebServices/Dashboard/Statistics/InvalidUser/{Interval}",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(Array.Empty<DashboardEventsStat>() as IEnumerable<DashboardEventsStat>);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	public Task<DashboardDevicesStatusInfo> DeviceStatus_GetList(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<DashboardDevicesStatusInfo>
			(
				globalData.Operator.ServerUrl,
				"WebServices/Dashboard/DevicesStatus",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			// The fallback sets Statuses to an empty collection, so the returned object never
			// carries a null Statuses.
			return Task.FromResult(new DashboardDevicesStatusInfo() { Statuses = [] });
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	public Task<DashboardSizes> GetSizes(CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<DashboardSizes>
			(
				globalData.Operator.ServerUrl,
				"WebServices/Dashboard/Sizes",
				null,
				token
			);
		}
		catch (OperationCanceledException)
		{
			// Every field the fallback sets is empty: no disk entries and empty strings for both
			// size texts.
			DashboardSizes res = new DashboardSizes
			{
				DiskFreeSizes = [],
				DatabaseSize = string.Empty,
				HisroricalLogSize = string.Empty,
			};
			return Task.FromResult(res);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	/// <summary>
	/// Both enums are cast to int for the path, so a type value of 2 and a status value of 1 give
	/// "WebServices/Dashboard/DeviceByStatus/2/1"; proLongSession is fixed to "false" here, unlike
	/// in GetCardsStatistics.
	/// </summary>
	public Task<IEnumerable<GalleLin.ClientCommon.WebServiceModels.BaseHardwareOnControllerClass>> GetDeviceByStatus(GlobalHardwareType DeviceType, OnlineStatus Status, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<IEnumerable<GalleLin.ClientCommon.WebServiceModels.BaseHardwareOnControllerClass>>
			(
				globalData.Operator.ServerUrl,
				$"WebServices/Dashboard/DeviceByStatus/{(int)DeviceType}/{(int)Status}",
				new Dictionary<string, string> { { "proLongSession", "false" } },
				token
			);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(Array.Empty<GalleLin.ClientCommon.WebServiceModels.BaseHardwareOnControllerClass>() as IEnumerable<GalleLin.ClientCommon.WebServiceModels.BaseHardwareOnControllerClass>);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}

	/// <summary>
	/// OnlineOnly and proLongSession are formatted with bool.ToString(), giving "True" or "False";
	/// a type value of 3 with OnlineOnly true requests
	/// "WebServices/Dashboard/Statistics/Cards/3/True", and proLongSession is true when the caller
	/// omits it.
	/// </summary>
	public Task<IEnumerable<DashboardCardStatistics>> GetCardsStatistics(GlobalHardwareType DeviceType, bool OnlineOnly, bool proLongSession = true, CancellationToken token = default)
	{
		try
		{
			logger.LogInformation("{Method}", this.GetFullName());
			return client.Get<IEnumerable<DashboardCardStatistics>>
			(
				globalData.Operator.ServerUrl,
				$"WebServices/Dashboard/Statistics/Cards/{(int)DeviceType}/{OnlineOnly}",
				new Dictionary<string, string> { { "proLongSession", proLongSession.ToString() } },
				token
			);
		}
		catch (OperationCanceledException)
		{
			return Task.FromResult(Array.Empty<DashboardCardStatistics>() as IEnumerable<DashboardCardStatistics>);
		}
#pragma warning disable CA1031 // Do not catch general exception types
		catch (Exception ex)
		{
			logger.LogError(ex, "{Method}", this.GetFullName());
			throw;
		}
#pragma warning restore CA1031 // Do not catch general exception types
	}
}
