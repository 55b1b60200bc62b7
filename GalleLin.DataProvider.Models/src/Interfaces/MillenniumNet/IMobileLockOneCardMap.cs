using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for which cards a smart lock accepts. GetList returns every card from
    /// MobileLockOneCardholders and flags the ones assigned to this lock, not just the assigned
    /// ones. Delete with a null lockCardID removes all cards for the lock, so a caller that means
    /// to remove one card must pass its ID. Update finds the cardholder through the original cardID
    /// and sets the new lockCardID for that cardholder on the given lock.
    /// </summary>
    public interface IMobileLockOneCardMap
    {
        #region MobileLockOneCardMap_GetList
        /// <summary>
        /// Synchronous version of MobileLockOneCardMap_GetListAsync()
        /// </summary>
        /// <param name="lockID">Smart lock ID for assigning cards</param>
        /// <returns>A list of assigned and available card IDs with indication if a card is available and assigned to this lock</returns>
        IList<MobileLockOneCardMapItem> MobileLockOneCardMap_GetList(int lockID);

        /// <summary>
        /// Asynchronously Get list of allowed cards for this smart lock. <br />
        /// List all cards from MobileLockOneCardholders and show, which ones are selected for this smart lock.
        /// </summary>
        /// <param name="lockID">Smart lock ID for assigning cards</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of assigned and available card IDs with indication if a card is available and assigned to this lock</returns>
        Task<IList<MobileLockOneCardMapItem>> MobileLockOneCardMap_GetListAsync(int lockID, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCardMap_Delete
        /// <summary>
        /// Synchronous version of MobileLockOneCardMap_DeleteAsync()
        /// </summary>
        /// <param name="lockID">Targeted smart lock ID</param>
        /// <param name="lockCardID">Card ID to delete, leave null to delete all cards for this smart lock</param>
        void MobileLockOneCardMap_Delete(int lockID, int? lockCardID = default);

        /// <summary>
        /// Asynchronously Delete cards for smart lock operation
        /// </summary>
        /// <param name="lockID">Targeted smart lock ID</param>
        /// <param name="lockCardID">Card ID to delete, leave null to delete all cards for this smart lock</param>
        /// <param name="ct">Cancellation token</param>
        Task MobileLockOneCardMap_DeleteAsync(int lockID, int? lockCardID = default, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCardMap_Update
        /// <summary>
        /// Synchronous version of MobileLockOneCardMap_UpdateAsync()
        /// </summary>
        /// <param name="lockID">Smart lock ID tied to cardholder ID in this lock</param>
        /// <param name="cardID">Original card ID for identification of cardholder (ID)</param>
        /// <param name="lockCardID">New selected lock card ID</param>
        void MobileLockOneCardMap_Update(int lockID, int cardID, int lockCardID);

        /// <summary>
        /// Asynchronously Update card for smart lock operation
        /// </summary>
        /// <param name="lockID">Smart lock ID tied to cardholder ID in this lock</param>
        /// <param name="cardID">Original card ID for identification of cardholder (ID)</param>
        /// <param name="lockCardID">New selected lock card ID</param>
        /// <param name="ct">Cancellation token</param>
        Task MobileLockOneCardMap_UpdateAsync(int lockID, int cardID, int lockCardID, CancellationToken ct = default);
        #endregion
    }
}
