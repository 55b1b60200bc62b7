/*
 * Reads and saves the list of cardholder drop-down entities through the DropDownEntities web
 * service at globalData.Operator.ServerUrl. GetList fetches the list with GET, and Save posts the
 * full set to the same path. Both log the call, return an empty sequence on cancellation, and log
 * and rethrow any other exception.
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
    public class DropDownFields : IDropDownFields
    {
        private readonly ILoggerAdapter<DropDownFields> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        /// <summary>
        /// Dependencies are stored without null checks, so a null client or globalData only fails
        /// at the first call.
        /// </summary>
        public DropDownFields(ILoggerAdapter<DropDownFields> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Cancellation returns an empty sequence rather than null, so callers can enumerate the
        /// result without checking for null.
        /// </summary>
        public async Task<IEnumerable<CardholderDropDownEntity>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Get<IEnumerable<CardholderDropDownEntity>>(globalData.Operator.ServerUrl, $"WebServices/DropDownEntities", cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<CardholderDropDownEntity>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// The whole set is posted in one call and the server's resulting list is returned; on
        /// cancellation an empty list comes back, which callers cannot tell from an empty saved
        /// set.
        /// </summary>
        public async Task<IEnumerable<CardholderDropDownEntity>> Save(IEnumerable<CardholderDropDownEntity> fields, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({fields.ToJson()})");
                // The fields are serialized as the request body, and the 100 timeout matches
                // GetList.
                return await client.Post<IEnumerable<CardholderDropDownEntity>>(globalData.Operator.ServerUrl, $"WebServices/DropDownEntities", fields, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<CardholderDropDownEntity>().AsEnumerable();
            }
            catch (Exception ex)
            {
                // Logs the posted fields as JSON before rethrowing, so the set that failed can be
                // seen in the log.
                logger.LogError(ex, $"this.GetFullName({fields.ToJson()})");
                throw;
            }
        }
    }
}
