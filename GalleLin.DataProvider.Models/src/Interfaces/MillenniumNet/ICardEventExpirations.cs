using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The card event expirations interface.
    /// </summary>
    public interface ICardEventExpirations
    {
        /// <summary>
        /// Adds the specified event expiration rule.
        /// </summary>
        /// <param name="cardEventExpiration">An instance of <see cref="Models.MillenniumNet.CardEventExpiration"/> to add.</param>
        void CardEventExpirations_Add(Models.MillenniumNet.CardEventExpiration cardEventExpiration);

        /// <summary>
        /// Adds the specified event expiration rule.
        /// </summary>
        /// <param name="cardEventExpiration">An instance of <see cref="Models.MillenniumNet.CardEventExpiration"/> to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardEventExpirations_AddAsync(
            Models.MillenniumNet.CardEventExpiration cardEventExpiration,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified event expiration rule.
        /// </summary>
        /// <param name="cardEventExpiration">An instance of <see cref="Models.MillenniumNet.CardEventExpiration"/> to delete.</param>
        void CardEventExpirations_Delete(Models.MillenniumNet.CardEventExpiration cardEventExpiration);

        /// <summary>
        /// Deletes the specified event expiration rule.
        /// </summary>
        /// <param name="cardEventExpiration">An instance of <see cref="Models.MillenniumNet.CardEventExpiration"/> to delete.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task CardEventExpirations_DeleteAsync(
            Models.MillenniumNet.CardEventExpiration cardEventExpiration,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the card event expiration list.
        /// </summary>
        /// <returns><see cref="IList{CardEventExpiration}"/> container.</returns>
        IList<Models.MillenniumNet.CardEventExpiration> CardEventExpirations_GetList();

        /// <summary>
        /// Gets the card event expiration list.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{CardEventExpiration}"/> container.</returns>
        Task<IList<Models.MillenniumNet.CardEventExpiration>> CardEventExpirations_GetListAsync(
            CancellationToken ct = default);
    }
}
