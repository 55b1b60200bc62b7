using System.Threading.Tasks;

using GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// The tokens returned here are what the other services take as accessToken.
    /// </summary>
    public interface IOAuthService
    {
        /// <summary>
        /// This API is to get access token from the server
        /// </summary>
        Task<GetTokenResponse> GetToken(string username, string password);

        /// <summary>
        /// This API is to refresh the access token from the server
        /// </summary>
        Task<GetTokenResponse> RefreshToken(string refresh_token);
    }
}
