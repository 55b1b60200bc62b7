using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Interface for reader technologies configuration
    /// </summary>
    public interface IMercuryReaderTechnologies
    {
        #region MercuryReaderTechnologies_Add
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_AddAsync()
        /// </summary>
        /// <param name="ReaderTechnology">MercuryReaderTechnology collection to add</param>
        /// <returns>The return MercuryReaderTechnology object with the ID added to the result</returns>
        MercuryReaderTechnology MercuryReaderTechnologies_Add(MercuryReaderTechnology ReaderTechnology);

        /// <summary>
        /// Asynchronously add item to the ReaderTechnologies
        /// </summary>
        /// <param name="ReaderTechnology">MercuryReaderTechnology collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The return MercuryReaderTechnology object with the ID added to the result</returns>
        Task<MercuryReaderTechnology> MercuryReaderTechnologies_AddAsync(MercuryReaderTechnology ReaderTechnology, CancellationToken ct = default);
        #endregion

        #region MercuryReaderTechnologies_CheckDelete
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_CheckDeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        IList<string> MercuryReaderTechnologies_CheckDelete(int ID);

        /// <summary>
        /// Asynchronously Check if operation can be completed
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A list of strings for all problems in deleting relations</returns>
        Task<IList<string>> MercuryReaderTechnologies_CheckDeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryReaderTechnologies_Delete
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_DeleteAsync()
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        void MercuryReaderTechnologies_Delete(int ID);

        /// <summary>
        /// Asynchronously delete item from the ReaderTechnologies
        /// </summary>
        /// <param name="ID">Unique ID in the database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaderTechnologies_DeleteAsync(int ID, CancellationToken ct = default);
        #endregion

        #region MercuryReaderTechnologies_GetList
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_GetListAsync()
        /// </summary>
        /// <param name="ID">ID of desired record, optionally providing no values return all</param>
        /// <returns>Returns list of MercuryReaderTechnology instances</returns>
        IList<MercuryReaderTechnology> MercuryReaderTechnologies_GetList(int? ID = default);

        /// <summary>
        /// Asynchronously Load all data about reader technologies
        /// </summary>
        /// <param name="ID">ID of desired record, optionally providing no values return all</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of MercuryReaderTechnology instances</returns>
        Task<IList<MercuryReaderTechnology>> MercuryReaderTechnologies_GetListAsync(int? ID = default, CancellationToken ct = default);
        #endregion

        #region MercuryReaderTechnologies_Update
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_UpdateAsync()
        /// </summary>
        /// <param name="ReaderTechnology">MercuryReaderTechnology collected data to update in database</param>
        void MercuryReaderTechnologies_Update(MercuryReaderTechnology ReaderTechnology);

        /// <summary>
        /// Asynchronously update item in the ReaderTechnologies
        /// </summary>
        /// <param name="ReaderTechnology">MercuryReaderTechnology collected data to update in database</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryReaderTechnologies_UpdateAsync(MercuryReaderTechnology ReaderTechnology, CancellationToken ct = default);
        #endregion

        #region MercuryReaderTechnologies_ValidateName
        /// <summary>
        /// Synchronous version of MercuryReaderTechnologies_ValidateNameAsync()
        /// </summary>
        /// <param name="Name">Name of the ReaderTechnology to check</param>
        /// <param name="ID">ID of record for update or create</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        bool MercuryReaderTechnologies_ValidateName(string Name, int? ID = default);

        /// <summary>
        /// Asynchronously check the Name taken by other records or is really free to name
        /// </summary>
        /// <param name="Name">Name of the ReaderTechnology to check</param>
        /// <param name="ID">ID of record for update or create</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if the name is valid, false if the name already used</returns>
        Task<bool> MercuryReaderTechnologies_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default);
        #endregion
    }
}
