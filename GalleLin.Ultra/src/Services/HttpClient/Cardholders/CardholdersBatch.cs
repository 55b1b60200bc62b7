/*
 * Sends bulk cardholder operations to the server at globalData.Operator.ServerUrl: applying a
 * template to many cardholders, deleting many, and adding a batch of visitors. Each method logs
 * its arguments as JSON and awaits one POST. On cancellation it returns an empty sequence or
 * nothing, and it logs and rethrows any other exception.
 */
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class CardholdersBatch : ICardholdersBatch
    {
        private readonly ILoggerAdapter<CardholdersBatch> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public CardholdersBatch(ILoggerAdapter<CardholdersBatch> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// The ids form the POST body and TemplateID is sent as a query value. The server's updated
        /// cardholders are returned.
        /// </summary>
        public async Task<IEnumerable<Cardholder>> Update(IEnumerable<int> ids, int TemplateID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ids.ToJson()},{TemplateID})");
                // This call allows (int)TimeSpan.FromMinutes(3).TotalSeconds, which is 180,
                // instead of the 100 used by the other calls in this class.
                return await client.Post<IEnumerable<Cardholder>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/BatchUpdate", ids, new Dictionary<string, string>() { { $"TemplateID", $"{TemplateID}" } }, cancellationToken: token, timeout: (int)TimeSpan.FromMinutes(3).TotalSeconds);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<Cardholder>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ids.ToJson()},{TemplateID})");
                throw;
            }
        }

        /// <summary>
        /// Posts the ids and discards the list the server replies with. Cancellation is swallowed,
        /// so a cancelled delete completes normally and the caller cannot tell it from a finished
        /// one.
        /// </summary>
        public async Task Delete(IEnumerable<int> ids, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ids.ToJson()})");
                await client.Post<IEnumerable<Cardholder>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/BatchDelete", ids, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ids.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Posts the whole VisitorBatchAdd object in one request and returns the CardholderBase
        /// records the server sends back. On cancellation the result is an empty sequence.
        /// </summary>
        public async Task<IEnumerable<CardholderBase>> BatchAdd(VisitorBatchAdd BatchAddData, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({BatchAddData.ToJson()})");
                return await client.Post<IEnumerable<CardholderBase>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/BarchAdd", BatchAddData, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<CardholderBase>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({BatchAddData.ToJson()})");
                throw;
            }
        }
    }
}
