/*
 * Yes or No for IEkeyService.Send's keyRight; No is 0, so it is also default(AuthorizedEKey).
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public enum AuthorizedEKey : byte
    {
        No = 0,
        Yes = 1
    }
}
