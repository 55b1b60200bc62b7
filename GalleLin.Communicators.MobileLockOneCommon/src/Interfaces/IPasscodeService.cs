using System.Threading.Tasks;

using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    /// <summary>
    /// Passcodes can be entered at the lock keypad to open it
    /// </summary>
    public interface IPasscodeService
    {
        /// <summary>
        /// Get the list of normal passcodes (not per-use ones) for a lock
        /// </summary>
        /// <param name="pageNo">The page number of records to get. Starts at 1. </param>
        /// <param name="pageSize">The number of records per page. Max of 100.</param>
        Task<KeyboardPwdListResponse> GetPasscodes(string accessToken, int lockId, int pageNo = 1, int pageSize = 100);

        /// <summary>
        /// Requests that a random passcode be created for a lock
        /// </summary>
        /// <param name="keyboardPwdType">The type of passcode to create</param>
        /// <param name="keyboardPwdName">Used for identifying the passcode. Optional for some types.</param>
        /// <param name="startDate">Unix timestamp</param>
        /// <param name="endDate">Unix timestamp</param>
        Task<PasscodeResponse> GetRandomPasscode(string accessToken, int lockId,
            KeyboardRandomPwdType keyboardPwdType, string keyboardPwdName, long startDate, long endDate = 0);

        /// <summary>
        /// Creates a customized passcode for the lock
        /// </summary>
        /// <param name="keyboardPwd">The code the user will enter</param>
        /// <param name="keyboardPwdName">Name to use for the passcode</param>
        /// <param name="keyboardPwdType">The type of passcode</param>
        /// <param name="startDate">Unix timestamp</param>
        /// <param name="endDate">Unix timestamp</param>
        Task<PasscodeResponse> AddPasscode(string accessToken, int lockId, string keyboardPwd,
            string keyboardPwdName = "", KeyboardPwdType keyboardPwdType = KeyboardPwdType.permanent, long startDate = 0,
            long endDate = 0);

        /// <summary>
        /// Delete a passcode on a lock
        /// </summary>
        Task<ErrorModel> DeletePasscode(string accessToken, int lockId, int keyboardPwdId);

        /// <summary>
        /// Update an existing passcode
        /// </summary>
        /// <param name="keyboardPwdId">The id of the current passcode (not the new one - that is newKeyboardPwd)</param>
        /// <param name="keyboardPwdName">The name assigned to the passcode</param>
        /// <param name="startDate">Unix timestamp</param>
        /// <param name="endDate">Unix timestamp</param>
        Task<ErrorModel> ChangePasscode(string accessToken, int lockId, int keyboardPwdId, string keyboardPwdName = "",
            string newKeyboardPwd = "", long startDate = 0, long endDate = 0);
    }
}
