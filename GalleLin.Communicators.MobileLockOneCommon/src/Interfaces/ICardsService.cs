/*
 * Declares the asynchronous card operations for one lock: listing, adding, deleting, clearing,
 * renaming and changing a card's valid period. Every call takes an access token and a lock id. Add
 * calls return a CardAddResponse holding the new cardId, listing returns one page of ICCard
 * records, and the rest return only ErrorModel. ICCard reads startDate and endDate as Unix
 * milliseconds.
 */
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    public interface ICardsService
    {
        /// <summary>
        /// The defaults ask for the first page of up to 100 cards. The returned pages and total
        /// show whether more pages remain.
        /// </summary>
        Task<CardListResponse> GetCards(string accessToken, int lockId,
            int pageNo = 1, int pageSize = 100);

        /// <summary>
        /// cyclicConfig may be null, and addType defaults to viaGateway.
        /// </summary>
        Task<CardAddResponse> Add(string accessToken, int lockId, string cardNumber, string cardName,
            long startDate, long endDate, CardType cardType = CardType.Normal, CyclicConfig[]? cyclicConfig = null,
            ChangeType addType = ChangeType.viaGateway);

        Task<CardAddResponse> AddForReversedCardNumber(string accessToken, int lockId, string cardNumber,
            string cardName,
            long startDate, long endDate, CardType cardType = CardType.Normal, CyclicConfig[]? cyclicConfig = null,
            ChangeType addType = ChangeType.viaGateway);

        Task<ErrorModel> Delete(string accessToken, int lockId, int cardId,
            ChangeType deleteType = ChangeType.viaGateway);

        Task<ErrorModel> Clear(string accessToken, int lockId);
        Task<ErrorModel> Rename(string accessToken, int lockId, int cardId, string cardName);

        Task<ErrorModel> ChangePeriod(string accessToken, int lockId, int cardId, long startDate, long endDate,
            CyclicConfig[]? cyclicConfig = null,
            ChangeType changeType = ChangeType.viaGateway);
    }
}
