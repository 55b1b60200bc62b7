using System.Threading.Tasks;

using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// Sends digital keys to other accounts and manages the keys already issued. Every call needs
    /// an access token from IOAuthService.
    /// </summary>
    public interface IEkeyService
    {
        /// <summary>
        /// Dates are Unix timestamps. weekDays is only read when keyType is Cyclic. RemoteUnlock
        /// defaults to No, which is 2, not 0.
        /// </summary>
        Task<EkeySendResult> Send(string accessToken, int lockId, string receiverUsername, string keyName, long startDate,
            long endDate, long startDay, long endDay, string weekDays, string remarks,
            RemoteUnlock remoteEnable = RemoteUnlock.No, EKeyType keyType = EKeyType.Normal,
            AuthorizedEKey keyRight = AuthorizedEKey.No);

        /// <summary>
        /// Get a list of the eKeys for a user
        /// </summary>
        /// <param name="lockAlias">Use this to filter by the lock name</param>
        /// <param name="groupId">Use this to filter by the Id of the group that the lock has been assigned to. Only returns locks within this lock group</param>
        /// <param name="pageNo">The page number of records to get. Starts at 1. </param>
        /// <param name="pageSize">The number of records per page. Max of 100.</param>
        Task<EKeyListResponse> GetEKeys(string accessToken, string lockAlias = null, int? groupId = null, int pageNo = 1,
            int pageSize = 100);

        /// <summary>
        /// Takes a lock id, not a key id, so it returns the caller's own key for that lock.
        /// </summary>
        Task<EKey> GetEKey(string accessToken, int lockId);

        /// <summary>
        /// Get the list of eKeys for a lock
        /// </summary>
        /// <param name="pageNo">The page number of records to get. Starts at 1. </param>
        /// <param name="pageSize">The number of records per page. Max of 100.</param>
        Task<LockEKeyListResponse> GetLockEKeys(string accessToken, int lockId, int pageNo = 1, int pageSize = 100);

        /// <summary>
        /// Delete an eKey
        /// </summary>
        /// <param name="keyId">The eKey Id</param>
        Task<ErrorModel> Delete(string accessToken, int keyId);

        /// <summary>
        /// Allow the eKey to be used to open the lock remotely
        /// </summary>
        /// <param name="keyId">The eKey Id (NOT lock id)</param>
        /// <param name="keyName">Name the key (the receiver will see this name in the app)</param>
        /// <param name="remoteEnable">Enable/Disable remote unlock for this key</param>
        Task<ErrorModel> Update(string accessToken, int keyId, string keyName, RemoteUnlock remoteEnable);

        /// <summary>
        /// Change the time range for an eKey
        /// </summary>
        /// <param name="startDate">Unix timestamp</param>
        /// <param name="endDate">Unix timestamp</param>
        /// <param name="startDay">Unix timestamp</param>
        /// <param name="endDay">Unix timestamp</param>
        /// <param name="weekDays">Only used if keyType is 'cyclic'. Comma-separated</param>
        /// <param name="keyType">Defines if it is a cyclic eKey or normal one. Default normal</param>
        Task<ErrorModel> ChangePeriod(string accessToken, int keyId, long startDate, long endDate, long startDay,
            long endDay, string weekDays = null, EKeyType keyType = EKeyType.Normal);

        /// <summary>
        /// Freeze an eKey (however, this does not forbid the cyclic eKeys)
        /// </summary>
        Task<ErrorModel> Freeze(string accessToken, int keyId);

        /// <summary>
        /// Unfreeze an eKey
        /// </summary>
        Task<ErrorModel> Unfreeze(string accessToken, int keyId);

        /// <summary>
        /// The user of the original eKey can authorize another user to send an eKey
        /// </summary>
        Task<ErrorModel> Authorize(string accessToken, int lockId, int keyId);

        /// <summary>
        /// Unauthorize a user's right to ability to send another eKey for a lock
        /// </summary>
        Task<ErrorModel> Unauthorize(string accessToken, int lockId, int keyId);
    }
}
