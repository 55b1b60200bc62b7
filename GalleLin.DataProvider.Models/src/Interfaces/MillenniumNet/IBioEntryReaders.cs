using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The bioentry readers interface.
    /// </summary>
    public interface IBioEntryReaders
    {
        /// <summary>
        /// Adds the specified reader.
        /// </summary>
        /// <param name="reader">The reader to add.</param>
        /// <returns>The new added reader.</returns>
        Models.MillenniumNet.BioEntryReader BioEntryReaders_Add(Models.MillenniumNet.BioEntryReader reader);

        /// <summary>
        /// Adds the specified reader.
        /// </summary>
        /// <param name="reader">The reader to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for the newly added reader.</returns>
        Task<Models.MillenniumNet.BioEntryReader> BioEntryReaders_AddAsync(
            Models.MillenniumNet.BioEntryReader reader,
            CancellationToken ct = default);

        /// <summary>
        /// Deletes the specified reader.
        /// </summary>
        /// <param name="ID">The reader identifier.</param>
        void BioEntryReaders_Delete(
            int ID);

        /// <summary>
        /// Deletes the specified reader.
        /// </summary>
        /// <param name="ID">The reader identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaders_DeleteAsync(
            int ID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the full list of readers under a bioentry controller.
        /// </summary>
        /// <param name="ID">The reader identifier.</param>
        /// <returns><see cref="IList{BioEntryReader}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReader> BioEntryReaders_GetList(
            int? ID = null);

        /// <summary>
        /// Gets the full list of readers under a bioentry controller.
        /// </summary>
        /// <param name="ID">The reader identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{BioEntryReader}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReader>> BioEntryReaders_GetListAsync(
            int? ID = null,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the number of readers under a bioentry controller.
        /// </summary>
        /// <returns>Number of readers.</returns>
        int BioEntryReaders_GetCount();

        /// <summary>
        /// Gets the number of readers under a bioentry controller.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>Number of readers.</returns>
        Task<int> BioEntryReaders_GetCountAsync(
            CancellationToken ct = default);

        /// <summary>
        /// Updates the reader specified.
        /// </summary>
        /// <param name="reader">The reader to update.</param>
        void BioEntryReaders_Update(
            Models.MillenniumNet.BioEntryReader reader);

        /// <summary>
        /// Updates the reader specified.
        /// </summary>
        /// <param name="door">The reader to update.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaders_UpdateAsync(
            Models.MillenniumNet.BioEntryReader door,
            CancellationToken ct = default);

        /// <summary>
        /// Determines whether the specified name is already used by another reader.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        bool BioEntryReaders_ValidateName(string Name, int? ID = null);

        /// <summary>
        /// Determines whether the specified name is already used by another reader.
        /// </summary>
        /// <param name="Name">The name to check.</param>
        /// <param name="ID">The object identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>
        ///   <c>true</c> if the name is unique; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> BioEntryReaders_ValidateNameAsync(
            string Name,
            int? ID = null,
            CancellationToken ct = default);

    }
}
