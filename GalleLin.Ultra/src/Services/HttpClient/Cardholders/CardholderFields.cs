/*
 * Loads and saves the cardholder field list on the operator's server through IHttpClient. GetList
 * can scope the list to a session by adding an optional SessionID query parameter. Save sends the
 * whole list in one PUT. Both methods log before the request and turn cancellation into an empty
 * result or a no-op. Other errors are logged and rethrown.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class CardholderFields: ICardholderFields
    {
        private readonly ILoggerAdapter<CardholderFields> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public CardholderFields(ILoggerAdapter<CardholderFields> logger,
                                IHttpClient client,
                                GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        public async Task<IEnumerable<CardholderField>> GetList(string? SessionID = null, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({SessionID})");
                // Stays null when no session ID is given, so the request carries no SessionID
                // parameter. Both null and the empty string take this path.
                IDictionary<string, string>? dic = null;
                if (!string.IsNullOrEmpty(SessionID))
                {
                    dic = new Dictionary<string, string>()
                    {
                        { "SessionID" , SessionID }
                    };
                }
                // This await has no ConfigureAwait(false), so it resumes on whatever context the
                // caller had.
                return await client.Get<IEnumerable<CardholderField>>(globalData.Operator.ServerUrl,
                                                                $"WebServices/CardholderFields",
                                                                dic,
                                                                token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled load yields an empty array, never null.
                return Array.Empty<CardholderField>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({SessionID})");
                throw;
            }
        }

        public async Task Save(IEnumerable<CardholderField> fields, CancellationToken token = default)
        {
            try
            {
                // Only the method name is logged before the request. The field list is serialized
                // only when the call fails.
                logger.LogInformation($"{this.GetFullName()}()");
                await client.Put(globalData.Operator.ServerUrl,
                                  $"WebServices/CardholderFields",
                                  fields,
                                  cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // The error log includes the full list as JSON, so it can be large for long field
                // lists.
                logger.LogError(ex, $"{this.GetFullName()}({fields.ToJson()})");
                throw;
            }
        }
    }
}
