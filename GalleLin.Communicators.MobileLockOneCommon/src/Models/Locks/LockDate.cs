/*
 * Error fields plus one long date value.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public class LockDate : ErrorModel
    {
        public long date { get; set; }
    }
}
