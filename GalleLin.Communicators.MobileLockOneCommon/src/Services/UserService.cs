/*
 * Manages users under the client account: paged listing, registration, password reset and
 * deletion. Unlike the token-based services, each request carries the stored client id and client
 * secret instead of an access token, plus the current UTC time in Unix milliseconds as a string.
 * The listing goes through _GetRequest and the changes through _DoRequest.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Common.MobileLockOne;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.User;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc />
    internal class UserService : BaseService, IUserService
    {
        string _ClientId;
        string _ClientSecret;

        public UserService(string url, string clientId, string clientSecret) : base(url)
        {
            _ClientId = clientId;
            _ClientSecret = clientSecret;
        }

        /// <summary>
        /// Has no argument checks; pageNo and pageSize are sent as given.
        /// </summary>
        public async Task<UserListResponse> GetUsers(int pageNo, int pageSize)
        {
            var request = new RequestBuilder("v3/user/list");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            request.AddUrlParam("pageNo", pageNo.ToString());
            request.AddUrlParam("pageSize", pageSize.ToString());
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._GetRequest<UserListResponse>(request);
        }

        /// <summary>
        /// Both arguments must be non-null and non-empty, or ArgumentNullException is thrown before
        /// anything is sent.
        /// </summary>
        public async Task<UserRegisterResponse> UserRegister(string username, string password)
        {
            if(string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }
            if(string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            // The plain password is hashed with MD5Helper.GetHash and only the hash is sent. This
            // matches the passwordMD5 argument, which OAuthService.GetToken sends unchanged.
            string passwordMD5 = MD5Helper.GetHash(password);

            var request = new RequestBuilder("v3/user/register");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            request.AddUrlParam("username", username);
            request.AddUrlParam("password", passwordMD5);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._DoRequest<UserRegisterResponse>(request);
        }

        public async Task<ErrorModel> ResetPassword(string username, string newPassword)
        {
            if(string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }
            if(string.IsNullOrEmpty(newPassword))
            {
                throw new ArgumentNullException(nameof(newPassword));
            }

            // Uses the same hashing as UserRegister, so a reset password hashes to the same value
            // that registering with it would.
            string passwordMD5 = MD5Helper.GetHash(newPassword);

            var request = new RequestBuilder("v3/user/resetPassword");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            request.AddUrlParam("username", username);
            request.AddUrlParam("password", passwordMD5);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._DoRequest<ErrorModel>(request);
        }

        /// <summary>
        /// Only the username is checked: null or empty throws before any request.
        /// </summary>
        public async Task<ErrorModel> Delete(string username)
        {
            if(string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }
            
            var request = new RequestBuilder("v3/user/delete");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            request.AddUrlParam("username", username);
            request.AddUrlParam("date", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());

            return await this._DoRequest<ErrorModel>(request);
        }
    }
}
