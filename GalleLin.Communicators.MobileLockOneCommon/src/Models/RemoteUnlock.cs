/*
 * Yes is 1 and No is 2, so default(RemoteUnlock), which is 0, is neither.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public enum RemoteUnlock : byte
    {
        Yes = 1,
        No = 2,
    }
}
