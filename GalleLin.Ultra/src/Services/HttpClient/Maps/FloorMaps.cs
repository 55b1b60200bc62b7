/*
 * Manages floor maps on the server: listing them, reading one in detail, adding, updating and
 * deleting, and fetching statuses for the items placed on them, all under WebServices/FloorMap on
 * the URL from GlobalData. Each method logs, starts the request through the shared HTTP client and
 * returns its task unawaited, so the cancellation fallbacks apply only when cancellation is thrown
 * synchronously. Add and Update hand back the map as the server sends it in reply.
 */
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Maps
{
	public class FloorMaps : IFloorMaps
	{
		readonly ILoggerAdapter<FloorMaps> logger;
		readonly IHttpClient client;
		readonly GlobalData globalData;

		public FloorMaps(ILoggerAdapter<FloorMaps> logger, IHttpClient client, GlobalData globalData)
		{
			this.logger = logger;
			this.client = client;
			this.globalData = globalData;
		}

		public Task<IEnumerable<FloorMapItemStatus>> GetDevicesStatuses(IEnumerable<FloorMapItemStatusRequest> requests, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + requests.ToJson());
				// Several status requests are batched into one POST body, and the server answers
				// with their statuses in one sequence.
				return client.Post<IEnumerable<FloorMapItemStatus>>(globalData.Operator.ServerUrl, "WebServices/FloorMap/DevicesStatuses", requests, null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<FloorMapItemStatus>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + requests.ToJson());
				throw;
			}
		}

		public Task<FloorMapDetailed> Get(int ID, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}{ID}");
				// The map ID is placed in the path, so reading map 7 requests
				// WebServices/FloorMap/7.
				return client.Get<FloorMapDetailed>(globalData.Operator.ServerUrl, $"WebServices/FloorMap/{ID}", null, token);
			}
			catch (OperationCanceledException)
			{
				// A cancelled read yields a fresh empty detailed map rather than null.
				return Task.FromResult(new FloorMapDetailed());
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{this.GetFullName()}{ID}");
				throw;
			}
		}

		public Task<IEnumerable<FloorMap>> GetList(CancellationToken token = default)
		{
			try
			{
				logger.LogInformation(this.GetFullName() + "()");
				return client.Get<IEnumerable<FloorMap>>(globalData.Operator.ServerUrl, "WebServices/FloorMap", null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult<IEnumerable<FloorMap>>([]);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, this.GetFullName() + "()");
				throw;
			}
		}

		public Task<FloorMapDetailed> Add(FloorMapDetailed map, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"this.GetFullName({map.ToJson()})");
				// Returns the map as the server answers the POST; on cancellation the handler
				// below hands back the argument unchanged.
				return client.Post<FloorMapDetailed>(globalData.Operator.ServerUrl, "WebServices/FloorMap", map, null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult(map);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"this.GetFullName({map.ToJson()})");
				throw;
			}
		}

		public Task<FloorMapDetailed> Update(FloorMapDetailed map, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"this.GetFullName({map.ToJson()})");
				// Update uses PUT on the same path as Add, with the map in the body, so which map
				// is changed rests on the data it carries.
				return client.Put<FloorMapDetailed>(globalData.Operator.ServerUrl, "WebServices/FloorMap", map, null, token);
			}
			catch (OperationCanceledException)
			{
				return Task.FromResult(map);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"this.GetFullName({map.ToJson()})");
				throw;
			}
		}

		public Task Delete(int ID, CancellationToken token = default)
		{
			try
			{
				logger.LogInformation($"{this.GetFullName()}({ID})");
				// Deleting map 7 sends DELETE to WebServices/FloorMap/7 with no extra parameters.
				return client.Delete(globalData.Operator.ServerUrl, $"WebServices/FloorMap/{ID}", null, token);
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
	}
}
