/*
 * Wraps the lock endpoints of the remote lock API: listing, details, remote unlock and lock,
 * open-state and clock queries, clock update and rename. Each method builds a RequestBuilder with
 * the path, the stored client id, the access token and usually a lock id, then passes it to
 * _GetRequest or _DoRequest from BaseService. Most requests add the current UTC time in Unix
 * milliseconds as "date"; UpdateDate puts the caller's value there instead.
 */
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc/>
    internal class LockService : BaseService, ILockService
    {
        string _ClientId;

        public LockService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        /// <summary>
        /// Returns one page of locks, page 1 of 100 by default. A group filter is added only when
        /// groupId has a value.
        /// </summary>
        public async Task<LockListResponse> GetLocks(string accessToken, int pageNo = 1, int pageSize = 100, int? groupId = null)
        {
            var request = new RequestBuilder("v3/lock/list");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            if(groupId.HasValue)
            {
                request.AddUrlParam("groupId", groupId.Value.ToString());
            }
            request.AddUrlParam("pageNo", pageNo.ToString());
            request.AddUrlParam("pageSize", pageSize.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockListResponse>(request);
        }

        public async Task<LockDetails> GetLockDetails(string accessToken, int lockId)
        {
            var request = new RequestBuilder("v3/lock/detail");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockDetails>(request);
        }

        /// <summary>
        /// Unlock and Lock both go through _GetRequest and read the reply as LockDetails. It is
        /// then returned through the ErrorModel type, so callers see only the error fields.
        /// </summary>
        public async Task<ErrorModel> Unlock(string accessToken, int lockId)
        {
            var request = new RequestBuilder("v3/lock/unlock");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockDetails>(request);
        }

        public async Task<ErrorModel> Lock(string accessToken, int lockId)
        {
            var request = new RequestBuilder("v3/lock/lock");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockDetails>(request);
        }

        /// <summary>
        /// Asks the server whether the lock is open; the reply is parsed as a LockState.
        /// </summary>
        public async Task<LockState> QueryOpenState(string accessToken, int lockId)
        {
            var request = new RequestBuilder("v3/lock/queryOpenState");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockState>(request);
        }

        /// <summary>
        /// Reads the lock's clock, parsed as a LockDate.
        /// </summary>
        public async Task<LockDate> QueryDate(string accessToken, int lockId)
        {
            var request = new RequestBuilder("v3/lock/queryDate");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockDate>(request);
        }

        /// <summary>
        /// Sets the lock's clock. The caller's date is the only "date" sent and no separate request
        /// timestamp is added, so this value takes the place the other calls fill with the current
        /// Unix-millisecond time.
        /// </summary>
        public async Task<LockDate> UpdateDate(string accessToken, int lockId, long date)
        {
            var request = new RequestBuilder("v3/lock/updateDate");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("date", date);

            return await this._DoRequest<LockDate>(request);
        }

        /// <summary>
        /// Renames a lock to lockAlias. The reply is read as LockDate through _DoRequest and
        /// returned as an ErrorModel.
        /// </summary>
        public async Task<ErrorModel> Rename(string accessToken, int lockId, string lockAlias)
        {
            var request = new RequestBuilder("v3/lock/rename");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("lockAlias", lockAlias);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<LockDate>(request);
        }
    }
}
