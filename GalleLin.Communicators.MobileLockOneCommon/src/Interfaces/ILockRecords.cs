using System.Threading.Tasks;

using MobileLockOneCommon.API.Models.LockRecords;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// Every call needs an access token from IOAuthService. Paging works as in the other services:
    /// pages start at 1 and hold at most 100 entries.
    /// </summary>
    public interface ILockRecords
    {
        /// <summary>
        /// Get lock records uploaded to the server
        /// </summary>
        /// <param name="startDate">Unix timestamp</param>
        /// <param name="endDate">Unix timestamp</param>
        /// <param name="uid">The uid of the lock manager (given by Get Users API). Leave NULL to return records for all managers</param>
        /// <param name="recordType">Refine the search according to the type of record</param>
        /// <param name="searchStr">Used for fingerprint and card queries to filter the results</param>
        Task<LockRecordListResponse> GetRecords(string accessToken, int lockId, long? startDate = null,
            long? endDate = null, int? uid = null, RequestRecordType? recordType = null, string searchStr = null,
            int pageNo = 1, int pageSize = 100);
    }
}
