using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The card access levels interface.
    /// </summary>
    public interface ICardAccessLevels
    {
        /// <summary>
        /// Adds or update the specified access level.
        /// </summary>
        /// <param name="accessLevel">The access level.</param>
        void CardAccessLevels_AddUpdate(
            Models.MillenniumNet.CardAccessLevel accessLevel);

        /// <summary>
        /// Adds or update the specified access level.
        /// </summary>
        /// <param name="accessLevel">The access level.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardAccessLevels_AddUpdateAsync(
            Models.MillenniumNet.CardAccessLevel accessLevel,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified access level.
        /// </summary>
        /// <param name="accessLevel">The access level.</param>
        void CardAccessLevels_Delete(
            Models.MillenniumNet.CardAccessLevel accessLevel);

        /// <summary>
        /// Deletes the specified access level.
        /// </summary>
        /// <param name="accessLevel">The access level.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardAccessLevels_DeleteAsync(
            Models.MillenniumNet.CardAccessLevel accessLevel,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the card access levels as a <see cref="IList{CardAccessLevel}"/> container.
        /// </summary>
        /// <param name="CardID">The card identifier.</param>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <returns><see cref="IList{CardAccessLevel}"/> container.</returns>
        IList<Models.MillenniumNet.CardAccessLevel> CardAccessLevels_GetList(
            int? CardID = null,
            int? CardholderID = null);

        /// <summary>
        /// Gets the card access levels as a <see cref="IList{CardAccessLevel}"/> container.
        /// </summary>
        /// <param name="CardID">The card identifier.</param>
        /// <param name="CardholderID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardAccessLevel}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardAccessLevel>> CardAccessLevels_GetListAsync(
            int? CardID = null,
            int? CardholderID = null,
            CancellationToken ct = default);
    }
}
