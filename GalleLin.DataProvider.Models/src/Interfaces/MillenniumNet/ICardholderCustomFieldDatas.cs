using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder custom field data interface.
    /// </summary>
    public interface ICardholderCustomFieldDatas
    {
        /// <summary>
        /// Gets the cardholder custom field datas.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <returns><see cref="IList{CardholderCustomFieldData}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderCustomFieldData> CardholderCustomFieldDatas_GetFullList(
            int? CardholderID = null);

        /// <summary>
        /// Gets the cardholder custom field datas.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderCustomFieldData}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderCustomFieldData>> CardholderCustomFieldDatas_GetFullListAsync(
            int? CardholderID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder custom field datas.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <returns><see cref="IList{CardholderCustomFieldData}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderCustomFieldData> CardholderCustomFieldDatas_GetList(
            int? CardholderID = null);

        /// <summary>
        /// Gets the cardholder custom field datas.
        /// </summary>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderCustomFieldData}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderCustomFieldData>> CardholderCustomFieldDatas_GetListAsync(
            int? CardholderID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Updates the cardholder custom field data.
        /// </summary>
        /// <param name="cardholderCustomFieldData">The cardholder custom field data to update.</param>
        void CardholderCustomFieldDatas_Update(
            Models.MillenniumNet.CardholderCustomFieldData cardholderCustomFieldData);

        /// <summary>
        /// Updates the cardholder custom field data.
        /// </summary>
        /// <param name="cardholderCustomFieldData">The cardholder custom field data to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderCustomFieldDatas_UpdateAsync(
            Models.MillenniumNet.CardholderCustomFieldData cardholderCustomFieldData,
            CancellationToken ct = default);
    }
}
