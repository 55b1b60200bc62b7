using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    #pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    
    /// <summary>
    /// Interface for smart lock cardholders configuration
    /// </summary>
    public interface IMobileLockOneCardholders
    {
        #region MobileLockOneAccessLevel_GetToDownload
        /// <summary>
        /// Synchronous version of MobileLockOneAccessLevel_GetToDownloadAsync()
        /// </summary>
        /// <param name="controllerID">ControllerID to check for download</param>
        /// <returns>Record to be added, changed or</returns>
        IList<MobileLockOneAccessLevelItem> MobileLockOneAccessLevel_GetToDownload(int controllerID);

        /// <summary>
        /// Asynchronously Create list of changed access levels and include those who are not marked for deletion
        /// </summary>
        /// <param name="controllerID">ControllerID to check for download</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Record to be added, changed or</returns>
        Task<IList<MobileLockOneAccessLevelItem>> MobileLockOneAccessLevel_GetToDownloadAsync(int controllerID, CancellationToken ct = default);
        #endregion
        #region MobileLockOneCardholders_Delete
        /// <summary>
        /// Synchronous version of MobileLockOneCardholders_DeleteAsync()
        /// </summary>
        /// <param name="id">Record ID primary key ID to match what to change</param>
        void MobileLockOneCardholders_Delete(int id);

        /// <summary>
        /// Asynchronously delete item from the ObjectNames cache and check relationship to the record.
        /// </summary>
        /// <param name="id">Record ID primary key ID to match what to change</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MobileLockOneCardholders_DeleteAsync(int id, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCardholders_GetFullName
        /// <summary>
        /// Synchronous version of MobileLockOneCardholders_GetFullNameAsync()
        /// </summary>
        /// <param name="username">Desired username for sending lock commands wia mobile app message</param>
        /// <returns></returns>
        string MobileLockOneCardholders_GetFullName(string username);

        /// <summary>
        /// Asynchronously get the full name of the cardholder from username of the smart lock cardholder
        /// </summary>
        /// <param name="username">Desired username for sending lock commands wia mobile app message</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task<string> MobileLockOneCardholders_GetFullNameAsync(string username, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCardholders_GetList
        /// <summary>
        /// Synchronous version of MobileLockOneCardholders_GetListAsync()
        /// </summary>
        /// <param name="cardholderID">Cardholder ID identifier (optional)</param>
        /// <returns>List of all cardholders - matching parameters</returns>
        IList<MobileLockOneCardholder> MobileLockOneCardholders_GetList(int? cardholderID = default);

        /// <summary>
        /// Asynchronously Get cardholders and include all to all cardholders by fields on card formats
        /// </summary>
        /// <param name="cardholderID">Cardholder ID identifier (optional)</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of all cardholders - matching parameters</returns>
        Task<IList<MobileLockOneCardholder>> MobileLockOneCardholders_GetListAsync(int? cardholderID = default, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCardholders_Update
        /// <summary>
        /// Synchronous version of MobileLockOneCardholders_UpdateAsync()
        /// </summary>
        /// <param name="cardholderID">ID to be associated with the username</param>
        /// <param name="login">Login to assign to the cardholder (validate pre-call)</param>
        /// <param name="username">Username to assign to the cardholder (validate pre-call)</param>
        /// <param name="password">Default password for the cardholder (if username changes)</param>
        /// <param name="remoteUnlock">default: true, Enable basic remote unlock operation, based on fields on the specific Smart Lock</param>
        void MobileLockOneCardholders_Update(int cardholderID, string login, string username, string password, bool? remoteUnlock = default);

        /// <summary>
        /// Asynchronously Change record in the ObjectName cache and set related relationship to the object in the database to match.
        /// </summary>
        /// <param name="cardholderID">ID to be associated with the username</param>
        /// <param name="login">Login to assign to the cardholder (validate pre-call)</param>
        /// <param name="username">Username to assign to the cardholder (validate pre-call)</param>
        /// <param name="password">Default password for the cardholder (if username changes)</param>
        /// <param name="remoteUnlock">default: true, Enable basic remote unlock operation, based on fields on the specific Smart Lock</param>
        /// <param name="ct">Cancellation token</param>
        Task MobileLockOneCardholders_UpdateAsync(int cardholderID, string login, string username, string password, bool? remoteUnlock = default, CancellationToken ct = default);
        #endregion

        #region MobileLockOneCard_GetToDownloadList
        /// <summary>
        /// Synchronous version of MobileLockOneCard_GetToDownloadListAsync()
        /// </summary>
        /// <param name="lockID">LockID to check and</param>
        /// <param name="fenrivexCardholdersOnly">Cardholders from fenrivexUsers, if false download all available cardholders and lock cards</param>
        /// <returns>Record to be added, changed or</returns>
        IList<MobileLockOneCardDownload> MobileLockOneCard_GetToDownloadList(int lockID, bool fenrivexCardholdersOnly = false);

        /// <summary>
        /// Asynchronously Create list of changed records and include those who are not marked for deletion
        /// </summary>
        /// <param name="lockID">LockID to check and</param>
        /// <param name="fenrivexCardholdersOnly">Cardholders from fenrivexUsers, if false download all available cardholders and lock cards</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Record to be added, changed or</returns>
        Task<IList<MobileLockOneCardDownload>> MobileLockOneCard_GetToDownloadListAsync(int lockID, bool fenrivexCardholdersOnly = false, CancellationToken ct = default);
        #endregion
    }
}
