/*
 * Error fields plus the username returned on registration.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.User
{
    public class UserRegisterResponse: ErrorModel
    {
        public string? username { get; set; }
    }
}
