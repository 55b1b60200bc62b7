/*
 * Client-side wrapper for the server's cardholder custom field web service. Each method logs its
 * call with its arguments and sends one HTTP request through the shared IHttpClient to the
 * operator's server URL. It then returns the deserialized reply. Cancellation never reaches the
 * caller: it becomes a fixed value (int.MaxValue, an empty string or array) or a silent return.
 * Any other exception is logged with the same arguments and rethrown. The methods keep no mutable
 * state, so they can be called in any order.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class CardholderCustomFields : ICardholderCustomFields
    {
        private readonly ILoggerAdapter<CardholderCustomFields> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// Read on every call, so a change to Operator.ServerUrl applies from the next request on.
        /// </summary>
        private readonly GlobalData globalData;

        public CardholderCustomFields(ILoggerAdapter<CardholderCustomFields> logger,
                                      IHttpClient client,
                                      GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Posts the new field and returns the integer the server replies with.
        /// ConfigureAwait(false) here and in the other methods of this class lets the continuation
        /// run off the caller's synchronization context.
        /// </summary>
        public async Task<int> Add(CardholderCustomField customField, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({customField.ToJson()})");
                return await client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", customField, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A cancelled add returns int.MaxValue instead of throwing, so callers must test
                // for that value before using the result as a server answer.
                return int.MaxValue;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({customField.ToJson()})");
                // A bare throw keeps the original stack trace after the error is logged.
                throw;
            }
        }

        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The reply carries escaped line breaks. The two Replace calls turn the
                // two-character sequences backslash-r and backslash-n into real CR and LF, so the
                // four characters a, backslash, n, b become a, LF, b.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                // An empty string on cancellation looks the same as an empty reply from the
                // server.
                return String.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields/{ID}", cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task<IEnumerable<CardholderCustomField>> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName());
                return await client.Get<IEnumerable<CardholderCustomField>>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A cancelled load yields an empty array, never null.
                return Array.Empty<CardholderCustomField>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                throw;
            }
        }

        public async Task Update(CardholderCustomField customField, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({customField.ToJson()})");
                // Update and Delete swallow cancellation without a result, so the caller cannot
                // tell whether the request reached the server.
                await client.Put(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", customField, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({customField.ToJson()})");
                throw;
            }
        }
    }
}
