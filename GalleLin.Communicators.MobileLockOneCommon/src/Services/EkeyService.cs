/*
 * Wraps the electronic-key endpoints of the remote lock API. Each method fills a RequestBuilder
 * with the endpoint path, the client id held from construction, the caller's access token and the
 * call's own values, then passes it to a BaseService helper and returns the parsed result. Reads
 * (key list, single key, a lock's key list) go through _GetRequest; sending, changing or removing
 * a key goes through _DoRequest. Every request ends with a "date" parameter holding the current
 * UTC time in Unix milliseconds. The client id is the only state, so the methods can be called in
 * any order.
 */
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc/>
    internal class EkeyService : BaseService, IEkeyService
    {
        /// <summary>
        /// Client id given to the constructor and sent as "clientId" on every request; nothing
        /// changes it after construction.
        /// </summary>
        string _ClientId;

        public EkeyService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        /// <summary>
        /// Sends a key for lockId to receiverUsername. No argument is checked here, so null strings
        /// and zero dates are passed on as given, and the three enums go out as byte values.
        /// Returns the parsed EkeySendResult.
        /// </summary>
        public async Task<EkeySendResult> Send(string accessToken, int lockId, string receiverUsername, string keyName, long startDate, long endDate, long startDay, long endDay, string weekDays,
                                                                    string remarks,
                                                                    RemoteUnlock remoteEnable = RemoteUnlock.No, EKeyType keyType = EKeyType.Normal,
                                                                    AuthorizedEKey keyRight = AuthorizedEKey.No)
        {
            var request = new RequestBuilder("v3/key/send");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("receiverUsername", receiverUsername);
            request.AddUrlParam("keyName", keyName);
            request.AddUrlParam("startDate", startDate);
            request.AddUrlParam("endDate", endDate);
            request.AddUrlParam("startDay", startDay);
            request.AddUrlParam("endDay", endDay);
            // Cast to byte so the numeric value of the enum is sent, not its name.
            request.AddUrlParam("keyType", (byte)keyType);
            request.AddUrlParam("weekDays", weekDays);
            request.AddUrlParam("remarks", remarks);
            request.AddUrlParam("remoteEnable", (byte)remoteEnable);
            request.AddUrlParam("keyRight", (byte)keyRight);
            // Read while the request is being built, so it records when the call was made; for
            // example, 1000 would mean one second after the Unix epoch.
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());            

            return await this._DoRequest<EkeySendResult>(request);
        }

        /// <summary>
        /// Lists the keys visible to the token one page at a time. With the defaults it asks for
        /// page 1 of up to 100 entries, and page 2 would return the next 100.
        /// </summary>
        public async Task<EKeyListResponse> GetEKeys(string accessToken, string lockAlias = null,
                                                    int? groupId = null, int pageNo = 1, int pageSize = 100)
        {
            var request = new RequestBuilder(@"v3/key/list");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);

            // A null or empty alias leaves this filter out of the request rather than sending an
            // empty value.
            if (!string.IsNullOrEmpty(lockAlias))
            {
                request.AddUrlParam("lockAlias", lockAlias);
            }
            // Sent only when a group is given; null means no group filter.
            if (groupId.HasValue)
            {
                request.AddUrlParam("groupId", groupId.Value);
            }
            request.AddUrlParam("pageNo", pageNo);
            request.AddUrlParam("pageSize", pageSize);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<EKeyListResponse>(request);
        }

        /// <summary>
        /// Fetches the caller's own key for one lock, found by lockId rather than by a key id.
        /// </summary>
        public async Task<EKey> GetEKey(string accessToken, int lockId)
        {
            var request = new RequestBuilder(@"v3/key/get");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<EKey>(request);
        }

        /// <summary>
        /// Lists the keys issued for one lock, paged like GetEKeys, with a default first page of
        /// 100.
        /// </summary>
        public async Task<LockEKeyListResponse> GetLockEKeys(string accessToken, int lockId, int pageNo = 1, int pageSize = 100)
        {
            var request = new RequestBuilder(@"v3/lock/listKey");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("pageNo", pageNo);
            request.AddUrlParam("pageSize", pageSize);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<LockEKeyListResponse>(request);
        }

        /// <summary>
        /// Removes a key by keyId. The result is only the error model, so the caller checks errcode
        /// or ErrorCode to learn the outcome.
        /// </summary>
        public async Task<ErrorModel> Delete(string accessToken, int keyId)
        {
            var request = new RequestBuilder(@"v3/key/delete");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Renames a key and sets its remote-unlock flag in one call. Both values are always sent,
        /// so there is no way to change just one of them here.
        /// </summary>
        public async Task<ErrorModel> Update(string accessToken, int keyId, string keyName, RemoteUnlock remoteEnable)
        {
            var request = new RequestBuilder(@"v3/key/update");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("keyName", keyName);
            request.AddUrlParam("remoteEnable", (byte)remoteEnable);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Changes a key's validity window. weekDays defaults to null and is still handed to
        /// AddUrlParam, so that method decides what the server receives for it.
        /// </summary>
        public async Task<ErrorModel> ChangePeriod(string accessToken, int keyId, long startDate, long endDate, long startDay, long endDay,
                                                    string weekDays = null, EKeyType keyType = EKeyType.Normal)
        {
            var request = new RequestBuilder(@"v3/key/changePeriod");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("startDate", startDate);
            request.AddUrlParam("endDate", endDate);
            request.AddUrlParam("startDay", startDay);
            request.AddUrlParam("endDay", endDay);
            request.AddUrlParam("keyType", (byte)keyType);
            request.AddUrlParam("weekDays", weekDays);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Freeze and Unfreeze differ only in the endpoint path; both identify the key by keyId
        /// alone.
        /// </summary>
        public async Task<ErrorModel> Freeze(string accessToken, int keyId)
        {
            var request = new RequestBuilder(@"v3/key/freeze");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        public async Task<ErrorModel> Unfreeze(string accessToken, int keyId)
        {
            var request = new RequestBuilder(@"v3/key/unfreeze");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Authorize and Unauthorize send both the lock id and the key id, unlike Freeze, which
        /// sends only keyId.
        /// </summary>
        public async Task<ErrorModel> Authorize(string accessToken, int lockId, int keyId)
        {
            var request = new RequestBuilder(@"v3/key/authorize");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        public async Task<ErrorModel> Unauthorize(string accessToken, int lockId, int keyId)
        {
            var request = new RequestBuilder(@"v3/key/unauthorize");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("keyId", keyId);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }
    }
}
