/*
 * Error fields plus an integer lock state code.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public class LockState: ErrorModel
    {
        public int state { get; set; }
        //0, 2-locked
        //1, 3-unlocked
    }
}
