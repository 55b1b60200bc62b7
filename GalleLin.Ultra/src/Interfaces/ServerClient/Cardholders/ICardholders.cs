/*
 * Cancellable client for individual cardholders. Reads come in two weights: Get and GetByCard
 * return a full Cardholder, while GetShort and ShortByLetter_GetList return CardholderBase.
 * AddUpdate returns a Cardholder, and DeleteInActiveCards returns a bool for a date and a flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholders
    {
        /// <summary>
        /// Both filters are nullable and default to null, so a call with no arguments passes
        /// neither a letter nor a cardholder type.
        /// </summary>
        Task<IEnumerable<CardholderBase>> ShortByLetter_GetList(CardholderFistLetter? Letter = null, CardholderType? cardholdersType = null, CancellationToken token = default);
        Task<Cardholder> Get(int ID, CancellationToken token = default);
        Task<CardholderBase> GetShort(int ID, CancellationToken token = default);
        Task<IEnumerable<DoorForCardEnroll>> GetDoorsForCardEnroll(CancellationToken token = default);
        Task<Cardholder> AddUpdate(Cardholder cardholder, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task CustomSearchSettingsSave(BaseHardwareClass settings, CancellationToken token = default);
        Task ResestCardAging(int CardID, CancellationToken token = default);
        /// <summary>
        /// A card is located by two values together, the encoded card number and the facility code.
        /// </summary>
        Task<Cardholder> GetByCard(long EncodedCardNumber, short FacilityCode, CancellationToken token = default);
        Task<bool> DeleteInActiveCards(System.DateTime FromDate, bool DeleteCard, CancellationToken token = default);
    }
}
