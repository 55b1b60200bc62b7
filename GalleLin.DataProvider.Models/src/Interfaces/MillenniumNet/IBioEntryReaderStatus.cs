using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The bioentry reader status interface.
    /// </summary>
    public interface IBioEntryReaderStatus
    {
        /// <summary>
        /// Gets the full list of readers under a bioentry controller.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <returns>A list of <see cref="Models.MillenniumNet.BioEntryReaderStatus"/> objects.</returns>
        IList<Models.MillenniumNet.BioEntryReaderStatus> BioEntryReaders_GetStatus(int? CardID = null);

        /// <summary>
        /// Gets the full list of readers under a bioentry controller.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>A list of <see cref="Models.MillenniumNet.BioEntryReaderStatus"/> objects.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderStatus>> BioEntryReaders_GetStatusAsync(
            int? CardID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the list of readers whose templates need to be updated.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ReaderID">The bioentry reader identifier.</param>
        /// <param name="Status">The status.</param>
        /// <returns><see cref="IList{BioEntryReaderStatus}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReaderStatus> BioEntryReaderStatus_GetList(
            int? CardID = null,
            int? ReaderID = null,
            short? Status = null);

        /// <summary>
        /// Gets the list of readers whose templates need to be updated.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ReaderID">The bioentry reader identifier.</param>
        /// <param name="Status">The status.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{BioEntryReaderStatus}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderStatus>> BioEntryReaderStatus_GetListAsync(
            int? CardID = null,
            int? ReaderID = null,
            short? Status = null,
            CancellationToken ct = default);

        /// <summary>
        /// Adds a new bioentry reader status.
        /// </summary>
        /// <param name="readerStatus">The bioentry reader status.</param>
        void BioEntryReaderStatus_Add(Models.MillenniumNet.BioEntryReaderStatus readerStatus);

        /// <summary>
        /// Adds a new bioentry reader status.
        /// </summary>
        /// <param name="readerStatus">The bioentry reader status.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderStatus_AddAsync(
            Models.MillenniumNet.BioEntryReaderStatus readerStatus,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the status of readers under a bioentry controller.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ReaderID">The bioentry reader identifier.</param>
        void BioEntryReaderStatus_Delete(
            int CardID,
            int? ReaderID = null);

        /// <summary>
        /// Deletes the status of readers under a bioentry controller.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ReaderID">The bioentry reader identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderStatus_DeleteAsync(
            int CardID,
            int? ReaderID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the status of unused readers.
        /// </summary>
        void BioEntryReaderStatus_DeleteUnused();

        /// <summary>
        /// Deletes the status of unused readers.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderStatus_DeleteUnusedAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Gets the list of cards which templates were updated.
        /// </summary>
        /// <returns><see cref="IList{BioEntryReaderStatusUpdatedCard}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReaderStatusUpdatedCard> BioEntryReaderStatus_GetUpdatedCards();

        /// <summary>
        /// Gets the list of cards which templates were updated.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{BioEntryReaderStatusUpdatedCard}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderStatusUpdatedCard>> BioEntryReaderStatus_GetUpdatedCardsAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Updates the reader specified.
        /// </summary>
        /// <param name="status">The reader status.</param>
        void BioEntryReaderStatus_Update(
            Models.MillenniumNet.BioEntryReaderStatus status);

        /// <summary>
        /// Updates the reader specified.
        /// </summary>
        /// <param name="status">The reader status.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderStatus_UpdateAsync(
            Models.MillenniumNet.BioEntryReaderStatus status,
            CancellationToken ct = default);
    }
}
