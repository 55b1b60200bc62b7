using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.User;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// These calls take no accessToken, unlike the other services.
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Get the users
        /// </summary>
        /// <param name="pageNo">The page of results to retrieve (default value is 1)</param>
        /// <param name="pageSize">Number of entries per page (max 100; default value is 100)</param>
        Task<UserListResponse> GetUsers(int pageNo = 1, int pageSize = 100);

        /// <summary>
        /// Register a new MobileLockOne account
        /// </summary>
        /// <param name="password">Password must be MD5 encoded. Max 32 chars</param>
        Task<UserRegisterResponse> UserRegister(string username, string password);

        /// <summary>
        /// Resets a user's password
        /// </summary>
        /// <param name="newPassword">Password must be MD5 encoded</param>
        Task<ErrorModel> ResetPassword(string username, string newPassword);

        /// <summary>
        /// Delete a MobileLockOne account
        /// </summary>
        Task<ErrorModel> Delete(string username);
    }
}
