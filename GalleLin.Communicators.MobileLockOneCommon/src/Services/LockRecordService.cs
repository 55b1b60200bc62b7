/*
 * Reads one page of a lock's history records through _GetRequest, adding each optional filter only
 * when the caller supplies it.
 */
using System.Threading.Tasks;
using MobileLockOneCommon.API.Models.LockRecords;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc/>
    internal class LockRecordService : BaseService, ILockRecords
    {
        /// <summary>
        /// Client id from the constructor, sent on every request.
        /// </summary>
        string _ClientId;

        public LockRecordService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        /// <summary>
        /// Called with only a token and lockId, the request carries clientId, accessToken, lockId,
        /// pageNo=1, pageSize=100 and date, with no filters.
        /// </summary>
        public async Task<LockRecordListResponse> GetRecords(string accessToken, int lockId, long? startDate = null, long? endDate = null, int? uid = null, RequestRecordType? recordType = null, string searchStr = null, int pageNo = 1, int pageSize = 100)
        {
            var request = new RequestBuilder("v3/lockRecord/list");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);

            // Each nullable filter is added only when it has a value, so null means "no filter"
            // rather than a value of zero.
            if(startDate.HasValue)
            {
                request.AddUrlParam("startDate", startDate.Value);
            }
            if(endDate.HasValue)
            {
                request.AddUrlParam("endDate", endDate.Value);
            }
            if(uid.HasValue)
            {
                request.AddUrlParam("uid", uid.Value);
            }
            if(recordType.HasValue)
            {
                // The record type is sent as its integer value.
                request.AddUrlParam("recordType", (int)recordType.Value);
            }
            // A null or empty search string is left out.
            if(!string.IsNullOrEmpty(searchStr))
            {
                request.AddUrlParam("searchStr", searchStr);
            }

            request.AddUrlParam("pageNo", pageNo.ToString());
            request.AddUrlParam("pageSize", pageSize.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._GetRequest<LockRecordListResponse>(request);
        }
    }
}
