/*
 * AddPasscode defaults to permanent; 2 and 3 match KeyboardRandomPwdType's Permanent and Period.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode
{
    public enum KeyboardPwdType
    {
        permanent = 2,
        period = 3
    }
}
