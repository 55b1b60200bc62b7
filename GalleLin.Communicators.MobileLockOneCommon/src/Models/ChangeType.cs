/*
 * Bluetooth or gateway route; with no 0 member, default(ChangeType) is unnamed.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public enum ChangeType
    {
        viaPhoneBluetooth = 1,
        viaGateway = 2,
    }
}
