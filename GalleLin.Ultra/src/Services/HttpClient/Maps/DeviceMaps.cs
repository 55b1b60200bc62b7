/*
 * Reads device-map data from the server: the statuses of one device, the online statuses of a
 * chosen set or of all devices, and the device map itself, each under WebServices/DeviceMap on the
 * URL taken from GlobalData at each call. Every method returns the client's task unawaited, so the
 * fallback values in the cancellation handlers appear only when cancellation is thrown before the
 * request task exists; otherwise it reaches the caller.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Maps
{
	public class DeviceMaps : IDeviceMaps
	{
		readonly ILoggerAdapter<DeviceMaps> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public DeviceMaps(ILoggerAdapter<DeviceMaps> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		public Task<IEnumerable<DeviceStatus>> Status_Get(BaseClass device, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + device.ToJson());
				// The device is identified by two named parameters, its ID and its ObjectType as
				// text; a device with ID 12 is sent with ObjectID "12".
				var paths = new Dictionary<string, string> { { "ObjectID", device.ID.ToString() }, { "ObjectTypeID", device.ObjectType.ToString() } };
				return client.Get<IEnumerable<DeviceStatus>>(globalData.Operator.ServerUrl, $"WebServices/DeviceMap/Status", paths, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<DeviceStatus>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + device.ToJson());
				throw;
			}
		}

		public Task<IEnumerable<DeviceOnlineStatus>> OnLineStatusSelectedDevices_Get(IEnumerable<BaseClass> devices, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + devices.ToJson());
				// The chosen devices are sent as the POST body, and the server answers with one
				// sequence of statuses for them.
				return client.Post<IEnumerable<DeviceOnlineStatus>>(globalData.Operator.ServerUrl, $"WebServices/DeviceMap/OnLineStatusSelectedDevices", devices, null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<DeviceOnlineStatus>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + devices.ToJson());
				throw;
			}
		}

		public Task<IEnumerable<DeviceOnlineStatus>> OnLineStatuses_Get(CancellationToken token = default)
		{
			try
			{
				// GetFullName may yield null here, which is replaced by an empty message text.
				logger.LogInformation(this.GetFullName() ?? "");
				return client.Get<IEnumerable<DeviceOnlineStatus>>(globalData.Operator.ServerUrl, $"WebServices/DeviceMap/OnLineStatuses", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<DeviceOnlineStatus>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() ?? "");
				throw;
			}
		}

		public Task<DeviceMapItem> Get(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() ?? "");
				return client.Get<DeviceMapItem>(globalData.Operator.ServerUrl, $"WebServices/DeviceMap", null, token);
			}
			catch (OperationCanceledException)
			{
				// A cancelled read yields an item with ID 0 and an undefined object type rather
				// than null.
				return Task.FromResult(new DeviceMapItem(0, ObjectType.Undefined));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() ?? "");
				throw;
			}
		}
	}
}
