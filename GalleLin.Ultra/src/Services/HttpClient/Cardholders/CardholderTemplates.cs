/*
 * Wraps the server's cardholder-template web service and the two cardholder search endpoints
 * behind ICardholderTemplates, and sends every request to the server URL held in
 * globalData.Operator. Each method logs the call, awaits one IHttpClient request with the caller's
 * token, and returns a neutral result when an OperationCanceledException surfaces. Any other
 * exception is logged and rethrown unchanged. Add and Update first walk every card and card access
 * level of the template and mark each date Unspecified, so the template passed in is changed in
 * place before it is sent. GetList tells the server the client's UTC offset and stamps that offset
 * on each returned template.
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
    public class CardholderTemplates : ICardholderTemplates
    {
        private readonly ILoggerAdapter<CardholderTemplates> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// globalData.Operator.ServerUrl is read afresh in every method, so the base URL is
        /// whatever it holds at the moment of the call.
        /// </summary>
        private readonly GlobalData globalData;

        public CardholderTemplates(ILoggerAdapter<CardholderTemplates> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the int the server replies with to the POST. The caller's template, its Card
        /// objects and their CardAccessLevel entries are changed before sending, and nothing
        /// restores them afterwards.
        /// </summary>
        public async Task<int> Add(CardholderTemplate template, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({template.ToJson()})");
                // A null Cards or AccessLevels collection throws before any request is made, and
                // that exception is logged and rethrown by the general catch below.
                foreach (Card card in template.Cards)
                {
                    if (card.ActivationDate != null)
                    {
                        // SpecifyKind keeps the ticks and changes only Kind, so a value of 08:00
                        // marked Utc or Local stays 08:00 but is marked Unspecified. Null dates
                        // are left as they are.
                        DateTime dt = DateTime.SpecifyKind(card.ActivationDate.Value, DateTimeKind.Unspecified);
                        // The property is first set to PublicConst.FakeDate and then to dt, so it
                        // ends up holding the original clock time with the new Kind.
                        card.ActivationDate = PublicConst.FakeDate;
                        card.ActivationDate = dt;
                    }

                    if (card.ExpirationDate != null)
                    {
                        DateTime dt = DateTime.SpecifyKind(card.ExpirationDate.Value, DateTimeKind.Unspecified);
                        card.ExpirationDate = PublicConst.FakeDate;
                        card.ExpirationDate = dt;
                    }

                    foreach (CardAccessLevel access in card.AccessLevels)
                    {
                        if (access.ActivationDate != null)
                        {
                            DateTime dt = DateTime.SpecifyKind(access.ActivationDate.Value, DateTimeKind.Unspecified);
                            access.ActivationDate = PublicConst.FakeDate;
                            access.ActivationDate = dt;
                        }

                        if (access.ExpirationDate != null)
                        {
                            DateTime dt = DateTime.SpecifyKind(access.ExpirationDate.Value, DateTimeKind.Unspecified);
                            access.ExpirationDate = PublicConst.FakeDate;
                            access.ExpirationDate = dt;
                        }
                    }
                }

                // The timeout is 100, as in every call in this class, and the reply body is read
                // as the int result.
                return await client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/CardholderTemplates", template, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                // If cancelled, the template's own current ID is returned instead of a
                // server-assigned one.
                return template.ID;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({template.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Cancellation returns an empty array, so callers cannot tell it apart from a server that
        /// holds no templates.
        /// </summary>
        public async Task<IEnumerable<CardholderTemplate>> GetList(CancellationToken token = default)
        {

            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // ClientTimeZoneOffset is the local offset from UTC in whole seconds, taken for
                // DateTime.UtcNow so that any daylight saving time in force now is included.
                // UTC+02:00 gives 7200, and UTC-05:00 gives -18000.
                var res = await client.Get<IEnumerable<CardholderTemplate>>(globalData.Operator.ServerUrl, $"WebServices/CardholderTemplates", new Dictionary<string, string>() { { "ClientTimeZoneOffset", $"{(int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds}" } }, cancellationToken: token, timeout: 100);
                foreach (var item in res)
                {
                    // Each returned template is stamped with the local UTC offset in seconds,
                    // computed the same way as the query value.
                    item.ClientTimeOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds;
                }
                return res;
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<CardholderTemplate>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Prepares dates exactly as Add does and sends the template with PUT, reading no result.
        /// Cancellation is swallowed, so the caller sees normal completion and cannot tell whether
        /// the server applied the change.
        /// </summary>
        public async Task Update(CardholderTemplate template, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"this.GetFullName({template.ToJson()})");
                foreach (Card card in template.Cards)
                {
                    if (card.ActivationDate != null)
                    {
                        DateTime dt = DateTime.SpecifyKind(card.ActivationDate.Value, DateTimeKind.Unspecified);
                        card.ActivationDate = PublicConst.FakeDate;
                        card.ActivationDate = dt;
                    }

                    if (card.ExpirationDate != null)
                    {
                        DateTime dt = DateTime.SpecifyKind(card.ExpirationDate.Value, DateTimeKind.Unspecified);
                        card.ExpirationDate = PublicConst.FakeDate;
                        card.ExpirationDate = dt;
                    }

                    foreach (CardAccessLevel access in card.AccessLevels)
                    {
                        if (access.ActivationDate != null)
                        {
                            DateTime dt = DateTime.SpecifyKind(access.ActivationDate.Value, DateTimeKind.Unspecified);
                            access.ActivationDate = PublicConst.FakeDate;
                            access.ActivationDate = dt;
                        }

                        if (access.ExpirationDate != null)
                        {
                            DateTime dt = DateTime.SpecifyKind(access.ExpirationDate.Value, DateTimeKind.Unspecified);
                            access.ExpirationDate = PublicConst.FakeDate;
                            access.ExpirationDate = dt;
                        }
                    }
                }
                await client.Put(globalData.Operator.ServerUrl, $"WebServices/CardholderTemplates", template, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"this.GetFullName({template.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// The ID goes into the URL path: ID 42 becomes WebServices/CardholderTemplates/42.
        /// Cancellation is swallowed, as in Update.
        /// </summary>
        public async Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/CardholderTemplates/{ID}", cancellationToken: token, timeout: 100);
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

        /// <summary>
        /// Posts the template as search criteria to the cardholder search endpoint, with
        /// MaxRowCount sent as a query value; the default int.MaxValue goes out as 2147483647.
        /// Cancellation returns an empty sequence.
        /// </summary>
        public async Task<IEnumerable<Cardholder>> Search(CardholderTemplate template, int MaxRowCount = int.MaxValue, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Post<IEnumerable<Cardholder>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/Search", template, new Dictionary<string, string>() { { $"MaxRowCount", MaxRowCount.ToString() } }, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<Cardholder>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as Search, but posts a CustomSearch object to the CustomSearch
        /// endpoint.
        /// </summary>
        public async Task<IEnumerable<Cardholder>> CustomSearch(CustomSearch template, int MaxRowCount = int.MaxValue, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return await client.Post<IEnumerable<Cardholder>>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/CustomSearch", template, new Dictionary<string, string>() { { $"MaxRowCount", MaxRowCount.ToString() } }, cancellationToken: token, timeout: 100);
            }
            catch (OperationCanceledException)
            {
                return Array.Empty<Cardholder>().AsEnumerable();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}");
                throw;
            }
        }
    }
}
