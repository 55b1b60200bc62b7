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
    /// <summary>
    /// Thin wrapper over the CardholderCustomFields web service. Every call logs its arguments,
    /// logs and rethrows failures, and turns cancellation into a default result.
    /// </summary>
    public class CardholderCustomFields : ICardholderCustomFields
    {
        private readonly ILoggerAdapter<CardholderCustomFields> logger;
        private readonly IHttpClient client;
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
        /// Returns the server's result for the new field. On cancellation it returns int.MaxValue,
        /// so callers must not treat that value as a real result.
        /// </summary>
        public Task<int> Add(CardholderCustomField customField, CancellationToken token = default)
        {
            // The task is returned without being awaited, so these handlers only see exceptions
            // thrown before it is returned. Failures or cancellation during the request reach
            // whoever awaits the task.
            try
            {
                logger.LogInformation($"{this.GetFullName()}({customField.ToJson()})");
                return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", customField, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(int.MaxValue);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({customField.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Asks the server whether the field can be deleted and returns its message text.
        /// Cancellation yields an empty string.
        /// </summary>
        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The reply holds the two-character sequences backslash-r and backslash-n, not
                // real line breaks. They are converted so the text shows on separate lines.
                return (await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields/{ID}/CheckForDelete", cancellationToken: token).ConfigureAwait(false)).Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException)
            {
                return String.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields/{ID}", cancellationToken: token);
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

        /// <summary>
        /// Lists all custom fields. Cancellation yields an empty sequence, not null.
        /// </summary>
        public Task<IEnumerable<CardholderCustomField>> Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName());
                return client.Get<IEnumerable<CardholderCustomField>>(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.FromResult(Array.Empty<CardholderCustomField>() as IEnumerable<CardholderCustomField>);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                throw;
            }
        }

        public Task Update(CardholderCustomField customField, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({customField.ToJson()})");
                return client.Put(globalData.Operator.ServerUrl, $"WebServices/CardholderCustomFields", customField, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({customField.ToJson()})");
                throw;
            }
        }
    }
}
