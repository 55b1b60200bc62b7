using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder dropdown entity interface.
    /// </summary>
    public interface ICardholderDropDownEntities
    {
        /// <summary>
        /// Adds the specified drop down entity.
        /// </summary>
        /// <param name="dropDownEntity">The drop down entity to add.</param>
        /// <returns>The added entity with new identifier</returns>
        Models.MillenniumNet.CardholderDropDownEntity CardholderDropDownEntities_Add(
            Models.MillenniumNet.CardholderDropDownEntity dropDownEntity);

        /// <summary>
        /// Adds the specified drop down entity.
        /// </summary>
        /// <param name="dropDownEntity">The drop down entity to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the added entity with new identifier.</returns>
        Task<Models.MillenniumNet.CardholderDropDownEntity> CardholderDropDownEntities_AddAsync(
            Models.MillenniumNet.CardholderDropDownEntity dropDownEntity,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified drop down entity.
        /// </summary>
        /// <param name="ID">The drop down entity identifier.</param>
        void CardholderDropDownEntities_Delete(int ID);

        /// <summary>
        /// Deletes the specified drop down entity.
        /// </summary>
        /// <param name="ID">The drop down entity identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderDropDownEntities_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the list of cardholder drop down entities.
        /// </summary>
        /// <returns><see cref="IList{CardholderDropDownEntity}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderDropDownEntity> CardholderDropDownEntities_GetList();

        /// <summary>
        /// Gets the list of cardholder drop down entities.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderDropDownEntity}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderDropDownEntity>> CardholderDropDownEntities_GetListAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Updates the cardholder drop down entity.
        /// </summary>
        /// <param name="dropDownEntity">The drop down entity to update.</param>
        void CardholderDropDownEntities_Update(
            Models.MillenniumNet.CardholderDropDownEntity dropDownEntity);

        /// <summary>
        /// Updates the cardholder drop down entity.
        /// </summary>
        /// <param name="dropDownEntity">The drop down entity to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderDropDownEntities_UpdateAsync(
            Models.MillenniumNet.CardholderDropDownEntity dropDownEntity,
            CancellationToken ct = default);
    }
}
