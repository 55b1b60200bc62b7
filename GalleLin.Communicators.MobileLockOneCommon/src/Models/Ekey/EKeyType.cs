/*
 * Send and ChangePeriod default to Normal; no member has the value 0.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    public enum EKeyType : byte
    {
        Normal = 1,
        Cyclic = 4
    }
}
