/*
 * Gets and refreshes OAuth tokens by sending the client id and secret from construction to the
 * "oauth2/token" path through _DoRequest, together with either user credentials or a refresh
 * token. Neither request adds a "date" parameter.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    /// <inheritdoc />
    internal class OAuthService : BaseService, IOAuthService
    {
        string _ClientId;
        string _ClientSecret;

        public OAuthService(string url, string clientId, string clientSecret) : base(url)
        {
            _ClientId = clientId;
            _ClientSecret = clientSecret;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty value before any request is made. The
        /// password is sent unchanged with no hashing here, unlike UserService, which hashes before
        /// sending.
        /// </summary>
        public async Task<GetTokenResponse> GetToken(string username, string passwordMD5)
        {
            if(string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(nameof(username));
            }
            if(string.IsNullOrEmpty(passwordMD5))
            {
                throw new ArgumentNullException(nameof(passwordMD5));
            }

            var request = new RequestBuilder(@"oauth2/token");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            request.AddUrlParam("username", username);
            request.AddUrlParam("password", passwordMD5);

            return await this._DoRequest<GetTokenResponse>(request);
        }

        public async Task<GetTokenResponse> RefreshToken(string refresh_token)
        {
            if(string.IsNullOrEmpty(refresh_token))
            {
                throw new ArgumentNullException(nameof(refresh_token));
            }

            var request = new RequestBuilder(@"oauth2/token");
            request.AddUrlParam("clientId", _ClientId);
            request.AddUrlParam("clientSecret", _ClientSecret);
            // grant_type is set only when refreshing; GetToken sends none.
            request.AddUrlParam("grant_type", "refresh_token");
            request.AddUrlParam("refresh_token", refresh_token);

            return await this._DoRequest<GetTokenResponse>(request);
        }
    }
}
