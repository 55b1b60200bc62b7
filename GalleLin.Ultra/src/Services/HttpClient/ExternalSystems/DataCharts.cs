/*
 * Manages the data charts stored on the server: list, create, update and delete, all against the
 * WebServices/DataCharts path on the operator's server URL. GetList, Add and Update await the
 * client with ConfigureAwait(false), so their continuations don't return to a captured context,
 * and each turns cancellation into a neutral result instead of an exception. Delete returns the
 * client's task directly, so only failures raised while starting the request reach its catch
 * blocks.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems
{
    public class DataCharts : IDataCharts
    {
        private readonly ILoggerAdapter<DataCharts> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public DataCharts(ILoggerAdapter<DataCharts> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<IEnumerable<DataChart>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<IEnumerable<DataChart>>(globalData.Operator.ServerUrl, "WebServices/DataCharts", null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation gives an empty sequence instead of null, so callers can enumerate
                // the result without a null check.
                return Array.Empty<DataChart>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        public async Task<int> Add(DataChart dataChart, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({dataChart.ToJson()}))");
                // The ID returned by the server is written back onto the caller's object, so the
                // same instance can then be passed to Update or Delete.
                dataChart.ID = await client.Post<int>(globalData.Operator.ServerUrl, "WebServices/DataCharts", dataChart, null, token).ConfigureAwait(false);
                return dataChart.ID;
            }
            catch (OperationCanceledException)
            {
                // If cancelled, ID keeps whatever value it had before the call and that value is
                // returned.
                return dataChart.ID;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({dataChart.ToJson()}))");
                throw;
            }
        }

        public async Task Update(DataChart dataChart, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({dataChart.ToJson()}))");
                await client.Put(globalData.Operator.ServerUrl, "WebServices/DataCharts", dataChart, null, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A cancelled update completes normally; the caller isn't told whether the server
                // applied it.
                return;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({dataChart.ToJson()}))");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID goes into the path, so Delete(7) sends a DELETE to
                // WebServices/DataCharts/7.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/DataCharts/{ID}", null, token);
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
