using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The card formats interface.
    /// </summary>
    public interface ICardFormats
    {
        /// <summary>
        /// Adds the specified card format.
        /// </summary>
        /// <param name="cardFormat">The card format to add.</param>
        /// <returns>The new added card format.</returns>
        Models.MillenniumNet.CardFormat CardFormats_Add(Models.MillenniumNet.CardFormat cardFormat);

        /// <summary>
        /// Adds the specified card format.
        /// </summary>
        /// <param name="cardFormat">The card format to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the newly added card format.</returns>
        Task<Models.MillenniumNet.CardFormat> CardFormats_AddAsync(
            Models.MillenniumNet.CardFormat cardFormat,
            CancellationToken ct = default);

        /// <summary>
        /// Checks the possibility of card format deletion.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        /// <returns>Retrieve list of warnings and error messages.</returns> 
        IList<string> CardFormats_CheckDelete(int ID);

        /// <summary>
        /// Checks the possibility of card format deletion.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for retrieve list of warnings and error messages.</returns>
        Task<IList<string>> CardFormats_CheckDeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified card format.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        void CardFormats_Delete(int ID);

        /// <summary>
        /// Deletes the specified card format.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardFormats_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the full list of configured card formats.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        /// <returns><see cref="IList{CardFormat}"/> container.</returns>
        IList<Models.MillenniumNet.CardFormat> CardFormats_GetList(
            int? ID = null);

        /// <summary>
        /// Gets the full list of configured card formats.
        /// </summary>
        /// <param name="ID">The card format identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardFormat}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardFormat>> CardFormats_GetListAsync(
            int? ID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Updates the specified card format.
        /// </summary>
        /// <param name="cardFormat">The card format to update.</param>
        void CardFormats_Update(Models.MillenniumNet.CardFormat cardFormat);

        /// <summary>
        /// Updates the specified card format.
        /// </summary>
        /// <param name="cardFormat">The card format to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardFormats_UpdateAsync(
            Models.MillenniumNet.CardFormat cardFormat,
            CancellationToken ct = default);

        /// <summary>
        ///  Determines whether the specified name is already used by another card format.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        bool CardFormats_ValidateName(
            string Name,
            int? ID = null);

        /// <summary>
        ///  Determines whether the specified name is already used by another card format.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CardFormats_ValidateNameAsync(
            string Name,
            int? ID = null,
            CancellationToken ct = default);
    }
}
