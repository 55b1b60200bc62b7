using System.Threading.Tasks;

using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// Every call needs an access token. Unlock, Lock and the date calls act on the lock remotely,
    /// so they can fail with the gateway and lock-offline error codes.
    /// </summary>
    public interface ILockService
    {
        /// <summary>
        /// Get a list of locks that you own
        /// </summary>
        /// <param name="pageNo">The page of results to retrieve (default value is 1)</param>
        /// <param name="pageSize">Number of entries per page (max 100; default value is 100)</param>
        /// <param name="groupId">Use this to filter by the Id of the group that the lock has been assigned to. Only returns locks within this lock group</param>
        Task<LockListResponse> GetLocks(string accessToken, int pageNo = 1, int pageSize = 100, int? groupId = null);

        /// <summary>
        /// Get the details of a specific lock
        /// </summary>
        Task<LockDetails> GetLockDetails(string accessToken, int lockId);

        /// <summary>
        /// Unlock the lock
        /// </summary>
        Task<ErrorModel> Unlock(string accessToken, int lockId);

        /// <summary>
        /// Remote locking can also fail with FunctionNotSupportedForLock, depending on the lock's
        /// feature flags.
        /// </summary>
        Task<ErrorModel> Lock(string accessToken, int lockId);

        /// <summary>
        /// Reports whether the lock is currently open or closed.
        /// </summary>
        Task<LockState> QueryOpenState(string accessToken, int lockId);

        /// <summary>
        /// Reads the lock's clock.
        /// </summary>
        Task<LockDate> QueryDate(string accessToken, int lockId);

        /// <summary>
        /// date is a Unix timestamp. The service can reject a time that is not within 5 minutes of
        /// now with DateMustBeCurrentTime.
        /// </summary>
        Task<LockDate> UpdateDate(string accessToken, int lockId, long date);

        /// <summary>
        /// Change the name of the lock
        /// </summary>
        /// <param name="lockAlias">The new name to apply to the lock</param>
        Task<ErrorModel> Rename(string accessToken, int lockId, string lockAlias);
    }
}
