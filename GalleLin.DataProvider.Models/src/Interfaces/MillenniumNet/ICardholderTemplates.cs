using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder templates interface.
    /// </summary>
    public interface ICardholderTemplates
    {
        /// <summary>
        /// Adds the specified cardholder template.
        /// </summary>
        /// <param name="cardholderTemplate">The cardholder template to add.</param>
        /// <returns>The new added cardholder template.</returns>
        Models.MillenniumNet.CardholderTemplate CardholderTemplates_Add(
            Models.MillenniumNet.CardholderTemplate cardholderTemplate);

        /// <summary>
        /// Adds the specified cardholder template.
        /// </summary>
        /// <param name="CardholderTemplate">The cardholder template to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the newly added cardholder template.</returns>
        Task<Models.MillenniumNet.CardholderTemplate> CardholderTemplates_AddAsync(
            Models.MillenniumNet.CardholderTemplate CardholderTemplate,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified cardholder template.
        /// </summary>
        /// <param name="ID">The cardholder template identifier.</param>
        void CardholderTemplates_Delete(int ID);

        /// <summary>
        /// Deletes the specified cardholder template.
        /// </summary>
        /// <param name="ID">The cardholder template identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderTemplates_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder template list.
        /// </summary>
        /// <param name="ID">The cardholder template identifier.</param>
        /// <returns><see cref="IList{CardholderTemplate}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderTemplate> CardholderTemplates_GetList(
            int? ID = null);

        /// <summary>
        /// Gets the cardholder template list.
        /// </summary>
        /// <param name="ID">The cardholder template identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderTemplate}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderTemplate>> CardholderTemplates_GetListAsync(
            int? ID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Updates the specified cardholder template.
        /// </summary>
        /// <param name="cardholderTemplate">The cardholder template to update.</param>
        void CardholderTemplates_Update(
            Models.MillenniumNet.CardholderTemplate cardholderTemplate);

        /// <summary>
        /// Updates the specified cardholder template.
        /// </summary>
        /// <param name="CardholderTemplate">The cardholder template to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderTemplates_UpdateAsync(
            Models.MillenniumNet.CardholderTemplate CardholderTemplate,
            CancellationToken ct = default);

        /// <summary>
        /// Determines whether the specified name is already used by another cardholder template.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        bool CardholderTemplates_ValidateName(
            string Name,
            int? ID = null);

        /// <summary>
        /// Determines whether the specified name is already used by another cardholder template.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CardholderTemplates_ValidateNameAsync(
            string Name,
            int? ID = null,
            CancellationToken ct = default);
    }
}
