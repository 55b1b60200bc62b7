using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The cardholder custom fields interface.
    /// </summary>
    public interface ICardholderCustomFields
    {
        /// <summary>
        /// Adds the specified custom field.
        /// </summary>
        /// <param name="customField">The custom field to add.</param>
        /// <returns>The added custom field with new identifier.</returns>
        Models.MillenniumNet.CardholderCustomField CardholderCustomFields_Add(
            Models.MillenniumNet.CardholderCustomField customField);

        /// <summary>
        /// Adds the specified custom field.
        /// </summary>
        /// <param name="customField">The custom field to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the added custom field with new identifier.</returns>
        Task<Models.MillenniumNet.CardholderCustomField> CardholderCustomFields_AddAsync(
            Models.MillenniumNet.CardholderCustomField customField,
            CancellationToken ct = default);

        /// <summary>
        /// Checks the possibility of custom field deletion.
        /// </summary>
        /// <param name="ID">The custom field identifier.</param>
        /// <returns>Retrieves list of warnings and error messages.</returns> 
        IList<string> CardholderCustomFields_CheckDelete(int ID);

        /// <summary>
        /// Checks the possibility of custom field deletion.
        /// </summary>
        /// <param name="ID">The custom field identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for Retrieves list of warnings and error messages.</returns>
        Task<IList<string>> CardholderCustomFields_CheckDeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified custom field.
        /// </summary>
        /// <param name="ID">The custom field identifier.</param>
        void CardholderCustomFields_Delete(int ID);

        /// <summary>
        /// Deletes the specified custom field.
        /// </summary>
        /// <param name="ID">The custom field identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderCustomFields_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder custom fields
        /// </summary>
        /// <returns><see cref="IList{CardholderCustomField}"/> container.</returns>
        IList<Models.MillenniumNet.CardholderCustomField> CardholderCustomFields_GetList();

        /// <summary>
        /// Gets the cardholder custom fields
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardholderCustomField}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardholderCustomField>> CardholderCustomFields_GetListAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Updates the specified cardholder custom field.
        /// </summary>
        /// <param name="customField">The cardholder custom field to update.</param>
        void CardholderCustomFields_Update(
            Models.MillenniumNet.CardholderCustomField customField);

        /// <summary>
        /// Updates the specified cardholder custom field.
        /// </summary>
        /// <param name="customField">The cardholder custom field to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardholderCustomFields_UpdateAsync(
            Models.MillenniumNet.CardholderCustomField customField,
            CancellationToken ct = default);

        /// <summary>
        ///  Determines whether the specified name is already used by another custom field.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        bool CardholderCustomFields_ValidateName(
            string Name,
            int? ID = null);

        /// <summary>
        ///  Determines whether the specified name is already used by another custom field.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CardholderCustomFields_ValidateNameAsync(
            string Name,
            int? ID = null,
            CancellationToken ct = default);
    }
}
