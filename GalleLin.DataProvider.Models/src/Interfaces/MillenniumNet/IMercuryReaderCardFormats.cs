using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for the relation table between readers and card formats, with sync and async forms.
    /// Add takes a record holding both the ReaderID and the CardFormatID. Delete takes only a
    /// ReaderID and removes every card format linked to that reader, so changing a reader's formats
    /// means deleting them all and then adding the new set. GetList with a null ReaderID returns
    /// every relation in the table.
    /// </summary>
    public interface IMercuryReaderCardFormats
    {
        #region MercuryReaderCardFormats_GetList
        /// <summary>
        /// Synchronous version of MercuryReaderCardFormats_GetListAsync()
        /// </summary>
        /// <param name="ReaderID">ID of the MercuryReaders.ID</param>
        /// <returns></returns>
        IList<MercuryReaderCardFormat> MercuryReaderCardFormats_GetList(int? ReaderID = default);

        /// <summary>
        /// Get a list from the card format relation table, by reader ID or all
        /// </summary>
        /// <param name="ReaderID">ID of the MercuryReaders.ID</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task<IList<MercuryReaderCardFormat>> MercuryReaderCardFormats_GetListAsync(int? ReaderID = default, CancellationToken ct = default);
        #endregion

        #region MercuryReaderCardFormats_Add
        /// <summary>
        /// Synchronous version of MercuryReaderCardFormats_AddAsync()
        /// </summary>
        /// <param name="readerCardFormat">MercuryCardFormatReader to add using ReaderID and CardFormatID</param>
        void MercuryReaderCardFormats_Add(MercuryReaderCardFormat readerCardFormat);

        /// <summary>
        /// Asynchronously add item to the MercuryCardFormatRader table
        /// </summary>
        /// <param name="readerCardFormat">MercuryCardFormatReader to add using ReaderID and CardFormatID</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaderCardFormats_AddAsync(MercuryReaderCardFormat readerCardFormat, CancellationToken ct = default);
        #endregion

        #region MercuryReaderCardFormats_Delete
        /// <summary>
        /// Synchronous version of MercuryReaderCardFormats_DeleteAsync()
        /// </summary>
        /// <param name="ReaderID">ID of the MercuryReaders.ID, delete all associations to the reader</param>
        void MercuryReaderCardFormats_Delete(int ReaderID);

        /// <summary>
        /// Asynchronously delete item from the MercuryCardFormatRader table
        /// </summary>
        /// <param name="ReaderID">ID of the MercuryReaders.ID, delete all associations to the reader</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaderCardFormats_DeleteAsync(int ReaderID, CancellationToken ct = default);
        #endregion
    }
}
