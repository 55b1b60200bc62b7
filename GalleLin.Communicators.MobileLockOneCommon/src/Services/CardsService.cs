/*
 * Calls the identity-card endpoints: listing cards on a lock, adding one, deleting, clearing,
 * renaming and changing a card's validity period. Each method builds a RequestBuilder whose query
 * carries the client id, the caller's access token, the lock id, the operation's own arguments and
 * a "date" field set to the current UTC time in Unix milliseconds. Listing goes through the base
 * GET helper and every change goes through the POST helper, which sends an empty body. Transport
 * failures surface as ArgumentException, while the API's own result is returned as a parsed model
 * for the caller to inspect.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    internal class CardsService : BaseService, ICardsService
    {
        private string _ClientId;

        public CardsService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        /// <summary>
        /// Paging defaults to the first page of up to 100 cards; the "date" is taken fresh on each
        /// call, so two calls never reuse the timestamp.
        /// </summary>
        public async Task<CardListResponse> GetCards(string accessToken, int lockId, int pageNo = 1, int pageSize = 100)
        {
            var builder = new RequestBuilder($"v3/identityCard/list");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("pageNo", pageNo);
            builder.AddUrlParam("pageSize", pageSize);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await _GetRequest<CardListResponse>(builder);
        }

        /// <summary>
        /// Both public add methods share one builder and differ only in the endpoint segment passed
        /// as the first argument.
        /// </summary>
        public async Task<CardAddResponse> Add(string accessToken, int lockId, string cardNumber, string cardName, long startDate, long endDate, CardType cardType = CardType.Normal, CyclicConfig[] cyclicConfig = null, ChangeType addType = ChangeType.viaGateway)
        {
            return await _AddCard("add", accessToken, lockId, cardNumber, cardName, startDate, endDate, cardType, cyclicConfig, addType);
        }

        public async Task<CardAddResponse> AddForReversedCardNumber(string accessToken, int lockId, string cardNumber, string cardName, long startDate, long endDate, CardType cardType = CardType.Normal, CyclicConfig[] cyclicConfig = null, ChangeType addType = ChangeType.viaGateway)
        {
            return await _AddCard("addForReversedCardNumber", accessToken, lockId, cardNumber, cardName, startDate, endDate, cardType, cyclicConfig, addType);
        }

        /// <summary>
        /// The addcard argument becomes the last path segment, so "add" requests
        /// "v3/identityCard/add" against the base URI.
        /// </summary>
        private async Task<CardAddResponse> _AddCard(string addcard, string accessToken, int lockId, string cardNumber, string cardName, long startDate, long endDate, CardType cardType = CardType.Normal, CyclicConfig[] cyclicConfig = null, ChangeType addType = ChangeType.viaGateway)
        {
            var builder = new RequestBuilder($"v3/identityCard/{addcard}");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("cardNumber", cardNumber);
            builder.AddUrlParam("cardName", cardName);
            // Start and end dates are passed through unchanged as the caller's long values; no
            // conversion or range check happens here.
            builder.AddUrlParam("startDate", startDate);
            builder.AddUrlParam("endDate", endDate);
            // Enums go out as their integer values rather than their names.
            builder.AddUrlParam("cardType", (int)cardType);

            // A null schedule omits the parameter entirely, while an empty array is still sent as
            // "[]" in compact JSON.
            if (cyclicConfig != null)
            {
                builder.AddUrlParam("cyclicConfig", Newtonsoft.Json.JsonConvert.SerializeObject(cyclicConfig, Newtonsoft.Json.Formatting.None));
            }
            builder.AddUrlParam("addType", (int)addType);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            // The caller gets the parsed CardAddResponse whatever error fields it holds; only a
            // non-2xx HTTP status throws.
            return await _DoRequest<CardAddResponse>(builder);
        }

        /// <summary>
        /// deleteType defaults to viaGateway, and the lock and card ids identify which card to
        /// remove.
        /// </summary>
        public async Task<ErrorModel> Delete(string accessToken, int lockId, int cardId, ChangeType deleteType = ChangeType.viaGateway)
        {
            var builder = new RequestBuilder($"v3/identityCard/delete");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("cardId", cardId);
            builder.AddUrlParam("deleteType", (int)deleteType);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            // The ErrorModel here is the parsed reply itself, so a success is also returned as an
            // ErrorModel and must be read by the caller.
            return await _DoRequest<ErrorModel>(builder);
        }

        /// <summary>
        /// Sends only the lock id and shared fields; no card id is given, unlike the single-card
        /// operations.
        /// </summary>
        public async Task<ErrorModel> Clear(string accessToken, int lockId)
        {
            var builder = new RequestBuilder($"v3/identityCard/clear");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await _DoRequest<ErrorModel>(builder);
        }

        public async Task<ErrorModel> Rename(string accessToken, int lockId, int cardId, string cardName)
        {
            var builder = new RequestBuilder($"v3/identityCard/rename");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("cardId", cardId);
            builder.AddUrlParam("cardName", cardName);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await _DoRequest<ErrorModel>(builder);
        }

        /// <summary>
        /// The schedule parameter follows the same rule as when adding: sent as compact JSON when
        /// non-null, left out when null.
        /// </summary>
        public async Task<ErrorModel> ChangePeriod(string accessToken, int lockId, int cardId, long startDate, long endDate, CyclicConfig[] cyclicConfig = null, ChangeType changeType = ChangeType.viaGateway)
        {
            var builder = new RequestBuilder($"v3/identityCard/changePeriod");
            builder.AddUrlParam("clientId", _ClientId);
            builder.AddUrlParam("accessToken", accessToken);
            builder.AddUrlParam("lockId", lockId);
            builder.AddUrlParam("cardId", cardId);
            builder.AddUrlParam("startDate", startDate);
            builder.AddUrlParam("endDate", endDate);
            if (cyclicConfig != null)
            {
                builder.AddUrlParam("cyclicConfig", Newtonsoft.Json.JsonConvert.SerializeObject(cyclicConfig, Newtonsoft.Json.Formatting.None));
            }
            builder.AddUrlParam("changeType", (int)changeType);
            builder.AddUrlParam("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await _DoRequest<ErrorModel>(builder);
        }
    }
}
