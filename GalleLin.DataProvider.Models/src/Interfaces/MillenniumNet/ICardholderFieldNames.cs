using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder field names interface.
    /// </summary>
    public interface ICardholderFieldNames
    {
        /// <summary>
        /// Gets the cardholder field name list.
        /// </summary>
        /// <returns><see cref="IList{CardholderFieldName}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderFieldName> CardholderFieldNames_GetList();

        /// <summary>
        /// Gets the cardholder field name list.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderFieldName}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderFieldName>> CardholderFieldNames_GetListAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Updates the specified cardholder field name.
        /// </summary>
        /// <param name="ID">The cardholder field name identifier.</param>
        /// <param name="DisplayFieldName">The display name of the cardholder field.</param>
        /// <param name="Visibility">The cardholder field visibility.</param>
        /// <param name="VisitorVisibility">The cardholder field visitor visibility.</param>
        void CardholderFieldNames_Update(
            int ID,
            string DisplayFieldName,
            bool? Visibility = null,
            bool? VisitorVisibility = null);

        /// <summary>
        /// Updates the specified cardholder field name.
        /// </summary>
        /// <param name="ID">The cardholder field name identifier.</param>
        /// <param name="DisplayFieldName">The display name of the cardholder field.</param>
        /// <param name="Visibility">The cardholder field visibility.</param>
        /// <param name="VisitorVisibility">The cardholder field visitor visibility.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderFieldNames_UpdateAsync(
            int ID,
            string DisplayFieldName,
            bool? Visibility = null,
            bool? VisitorVisibility = null,
            CancellationToken ct = default);
    }
}
