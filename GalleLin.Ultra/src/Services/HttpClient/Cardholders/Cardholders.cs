/*
 * Client for the server's cardholder endpoints. It lists cardholders by first letter and type,
 * loads one cardholder by ID or by card, and loads a short record. It also saves and deletes
 * cardholders, clears inactive cards, lists doors for card enrolment, saves custom search settings
 * and calls ResestCardAging. Every method logs, sends one request through IHttpClient to the
 * operator's server URL, and returns a fixed value on cancellation. Other errors are logged and
 * rethrown. Full cardholder loads send the client's UTC offset and copy it onto the result.
 * AddUpdate strips DateTimeKind from card dates before posting.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class Cardholders : ICardholders
    {
        private readonly ILoggerAdapter<Cardholders> logger;
        private readonly IHttpClient client;
        /// <summary>
        /// Operator.ServerUrl is read from here on each call, never cached.
        /// </summary>
        private readonly GlobalData globalData;

        public Cardholders(ILoggerAdapter<Cardholders> logger,
                           IHttpClient client,
                           GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// The route depends on Letter, and the type filter becomes a query parameter. The
        /// parameter dictionary is always passed, left empty when no type is given.
        /// </summary>
        public async Task<IEnumerable<CardholderBase>> ShortByLetter_GetList(CardholderFistLetter? Letter,
                                                                       CardholderType? cardholdersType,
                                                                       CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({Letter},{cardholdersType})");
                var parrams = new Dictionary<string, string>();
                if (cardholdersType.HasValue)
                {
                    // The type is sent as its enum member name via ToString, unlike Letter, which
                    // goes into the path as an integer.
                    parrams.Add("CardholdersType", cardholdersType.ToString());
                }
                var url = "WebServices/Cardholders/Short";
                if (Letter.HasValue)
                {
                    // For a Letter whose underlying value is 3, the URL is
                    // WebServices/Cardholders/Short/3. Without a letter the bare Short route is
                    // used.
                    url = $"WebServices/Cardholders/Short/{(int)Letter.Value}";
                }
                return await client.Get<IEnumerable<CardholderBase>>(globalData.Operator.ServerUrl, url, parrams, token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled listing yields an empty array, never null.
                return Array.Empty<CardholderBase>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({Letter},{cardholdersType})");
                throw;
            }
        }

        public async Task<Cardholder?> Get(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // ClientTimeZoneOffset is the local zone's current offset from UTC in whole
                // seconds. UTC+03:00 gives "10800" and UTC−05:30 gives "-19800". The int cast
                // truncates toward zero.
                var res = await client.Get<Cardholder?>(globalData.Operator.ServerUrl,
                                                        $"WebServices/Cardholders/{ID}",
                                                        new Dictionary<string, string>() { { "ClientTimeZoneOffset", ((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds).ToString() } },
                                                        token);
                if (res is not null)
                {
                    // The offset is computed again after the reply and stored on the result.
                    // Across a daylight-saving change between the two calls, it can differ from
                    // the value sent.
                    res.ClientTimeOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds;
                }

                return res;
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns null, the same value a null reply gives, so the two cannot
                // be told apart.
                return null;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        /// <summary>
        /// The encoded card number goes into the path. The facility code and the client's UTC
        /// offset go into the query, and the offset is copied onto the result as in Get.
        /// </summary>
        public async Task<Cardholder?> GetByCard(long EncodedCardNumber, short FacilityCode, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({EncodedCardNumber}, {FacilityCode})");
                var res = await client.Get<Cardholder?>(globalData.Operator.ServerUrl,
                                                        $"WebServices/Cardholders/ByCard/{EncodedCardNumber}",
                                                        new Dictionary<string, string>()
                                                        {
                                                            { "ClientTimeZoneOffset", ((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds).ToString() },
                                                            { "FacilityCode", FacilityCode.ToString() }
                                                        },
                                                        token);
                if (res is not null)
                {
                    res.ClientTimeOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds;
                }

                return res;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({EncodedCardNumber}, {FacilityCode})");
                throw;
            }
        }
        public async Task<CardholderBase?> GetShort(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                return await client.Get<CardholderBase?>(globalData.Operator.ServerUrl, $"WebServices/Cardholders/Base/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Unlike Get, cancellation here yields a new, empty CardholderBase instead of
                // null, so a null check does not detect it.
                return new CardholderBase();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task<bool> DeleteInActiveCards(DateTime FromDate, bool DeleteCard, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({FromDate}, {DeleteCard})");
                var model = new InActiveCardsDeleteRequest()
                {
                    FromDate = FromDate,
                    DeleteCards = DeleteCard,
                };
                // This call goes under the api/ route prefix, not WebServices/. Its body carries
                // the cutoff date and whether cards themselves are deleted, and the server's
                // boolean reply is returned.
                return await client.Post<bool>(globalData.Operator.ServerUrl, $"api/InActiveCardsDelete", model, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the method reports false, the same value as a negative server
                // answer.
                return false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({FromDate}, {DeleteCard})");
                throw;
            }
        }

        public async Task<IEnumerable<DoorForCardEnroll>> GetDoorsForCardEnroll(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}()");
                // Fetches the doors offered for card enrolment from the api/CardEnroll route.
                return await client.Get<IEnumerable<DoorForCardEnroll>>(globalData.Operator.ServerUrl, $"api/CardEnroll", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled load yields an empty array, never null.
                return Array.Empty<DoorForCardEnroll>();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        /// <summary>
        /// Mutates the caller's cardholder in place before posting it, then returns the cardholder
        /// object the server sends back.
        /// </summary>
        public async Task<Cardholder> AddUpdate(Cardholder cardholder, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({cardholder.ToJson()})");

                //Устанавливаем Kind = Unspecified
                foreach (var card in cardholder.Cards)
                {
                    if (card.ActivationDate is not null)
                    {
                        var date = DateTime.SpecifyKind((DateTime)card.ActivationDate, DateTimeKind.Unspecified);
                        // DateTime equality compares ticks and ignores Kind, so the re-kinded date
                        // counts as equal to the stored one. Assigning PublicConst.FakeDate first
                        // makes the final assignment a real change for any setter that skips equal
                        // values. The same two-step pattern repeats for the other three dates.
                        card.ActivationDate = PublicConst.FakeDate;//чтобы изменить только Kind фейковая дата
                        card.ActivationDate = date;
                    }

                    if (card.ExpirationDate is not null)
                    {
                        var date = DateTime.SpecifyKind((DateTime)card.ExpirationDate, DateTimeKind.Unspecified);
                        card.ExpirationDate = PublicConst.FakeDate;//чтобы изменить только Kind фейковая дата
                        card.ExpirationDate = date;
                    }

                    // Access-level dates get the same treatment, one level at a time.
                    foreach (var cardAccessLevel in card.AccessLevels)
                    {
                        if (cardAccessLevel.ActivationDate is not null)
                        {
                            var date = DateTime.SpecifyKind((DateTime)cardAccessLevel.ActivationDate, DateTimeKind.Unspecified);
                            cardAccessLevel.ActivationDate = PublicConst.FakeDate;//чтобы изменить только Kind фейковая дата
                            cardAccessLevel.ActivationDate = date;
                        }

                        if (cardAccessLevel.ExpirationDate is not null)
                        {
                            var date = DateTime.SpecifyKind((DateTime)cardAccessLevel.ExpirationDate, DateTimeKind.Unspecified);
                            cardAccessLevel.ExpirationDate = PublicConst.FakeDate;//чтобы изменить только Kind фейковая дата
                            cardAccessLevel.ExpirationDate = date;
                        }
                    }
                }

                return await client.Post<Cardholder>(globalData.Operator.ServerUrl, $"WebServices/Cardholders", cardholder, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns a fresh, empty Cardholder, not the input, so the caller
                // cannot use the result as the saved record.
                return new Cardholder();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({cardholder.ToJson()})");
                throw;
            }
        }

        public async Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // Cancellation is swallowed, so a cancelled delete returns normally.
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/Cardholders/{ID}", cancellationToken: token);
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

        public async Task CustomSearchSettingsSave(BaseHardwareClass settings, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({settings.ToJson()})");
                // Saves the custom search settings with a PUT to the CustomSearch route.
                await client.Put(globalData.Operator.ServerUrl, $"WebServices/Cardholders/CustomSearch", settings, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({settings.ToJson()})");
                throw;
            }
        }

        public async Task ResestCardAging(int CardID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({CardID})");
                // Posts with a null body. The card ID in the path is the only input the request
                // carries.
                await client.Post(globalData.Operator.ServerUrl, $"WebServices/Cardholders/ResestCardAging/{CardID}", null, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({CardID})");
                throw;
            }
        }
    }
}
