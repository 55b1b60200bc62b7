/*
 * Manages a lock's keypad passcodes: listing them, having the server generate one, adding a chosen
 * code, deleting and changing. Each method fills a RequestBuilder with the path, the stored client
 * id, the access token and the lock id, then the call's own values and the current UTC time in
 * Unix milliseconds as "date". The list goes through _GetRequest and every change through
 * _DoRequest.
 */
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc/>
    internal class PasscodeService : BaseService, IPasscodeService
    {
        string _ClientId;

        public PasscodeService(string url, string clientId) : base(url)
        {
            _ClientId = clientId;
        }

        /// <summary>
        /// Lists a lock's passcodes one page at a time, page 1 of 100 by default.
        /// </summary>
        public async Task<KeyboardPwdListResponse> GetPasscodes(string accessToken, int lockId, int pageNo = 1, int pageSize = 100)
        {
            var request = new RequestBuilder(@"v3/lock/listKeyboardPwd");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("pageNo", pageNo.ToString());
            request.AddUrlParam("pageSize", pageSize.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._GetRequest<KeyboardPwdListResponse>(request);
        }

        /// <summary>
        /// Asks the server to generate a passcode of the given type. The name is sent only when it
        /// is non-empty and endDate only when it is above zero, so the default endDate of 0 leaves
        /// it out; startDate is always sent.
        /// </summary>
        public async Task<PasscodeResponse> GetRandomPasscode(string accessToken, int lockId, KeyboardRandomPwdType keyboardPwdType,
                                                                string keyboardPwdName, long startDate, long endDate = 0)
        {
            var request = new RequestBuilder(@"v3/keyboardPwd/get");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            if(!string.IsNullOrEmpty(keyboardPwdName))
            {
                request.AddUrlParam("keyboardPwdName", keyboardPwdName);                
            }            
            // The type is sent as its integer value.
            request.AddUrlParam("keyboardPwdType", (int)keyboardPwdType);
            request.AddUrlParam("startDate", startDate);
            if(endDate > 0)
            {
                request.AddUrlParam("endDate", endDate);
            }
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<PasscodeResponse>(request);    
        }

        /// <summary>
        /// Adds a code chosen by the caller. Unlike GetRandomPasscode, startDate and endDate are
        /// always sent, so the defaults send 0 for both; an empty name is left out.
        /// </summary>
        public async Task<PasscodeResponse> AddPasscode(string accessToken, int lockId, string keyboardPwd, string keyboardPwdName = "",
                                                        KeyboardPwdType keyboardPwdType = KeyboardPwdType.permanent, long startDate = 0, long endDate = 0)
        {
            var request = new RequestBuilder(@"v3/keyboardPwd/add");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            // keyboardPwd is sent as given, with no check on its value.
            request.AddUrlParam("keyboardPwd", keyboardPwd);
            if(!string.IsNullOrEmpty(keyboardPwdName))
            {
                request.AddUrlParam("keyboardPwdName", keyboardPwdName);                
            }            
            request.AddUrlParam("keyboardPwdType", (int)keyboardPwdType);
            request.AddUrlParam("startDate", startDate);
            request.AddUrlParam("endDate", endDate);
            request.AddUrlParam("addType", 2); //2 - Send to server
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<PasscodeResponse>(request);
        }

        /// <summary>
        /// Deletes a passcode by keyboardPwdId; lockId is sent with it.
        /// </summary>
        public async Task<ErrorModel> DeletePasscode(string accessToken, int lockId, int keyboardPwdId)
        {
            var request = new RequestBuilder(@"v3/keyboardPwd/delete");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("keyboardPwdId", keyboardPwdId);    
            request.AddUrlParam("deleteType", 2); //2 - Send to server
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Changes a passcode. The name and the new code are sent only when non-empty, so the ""
        /// defaults leave them out of the request. startDate and endDate are always sent, 0 by
        /// default.
        /// </summary>
        public async Task<ErrorModel> ChangePasscode(string accessToken, int lockId, int keyboardPwdId, string keyboardPwdName = "",
                                                        string newKeyboardPwd = "", long startDate = 0, long endDate = 0)
        {
            var request = new RequestBuilder(@"v3/keyboardPwd/change");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("accessToken", accessToken);
            request.AddUrlParam("lockId", lockId);
            request.AddUrlParam("keyboardPwdId", keyboardPwdId);
            if(!string.IsNullOrEmpty(keyboardPwdName))
            {
                request.AddUrlParam("keyboardPwdName", keyboardPwdName);                
            }
            if(!string.IsNullOrEmpty(newKeyboardPwd))
            {
                request.AddUrlParam("newKeyboardPwd", newKeyboardPwd);
            }
            request.AddUrlParam("startDate", startDate);
            request.AddUrlParam("endDate", endDate);
            request.AddUrlParam("changeType", 2); //2 - Send to server
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            return await this._DoRequest<ErrorModel>(request);
        }
    }
}
