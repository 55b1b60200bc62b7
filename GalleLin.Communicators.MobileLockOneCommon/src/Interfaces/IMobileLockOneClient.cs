/*
 * Gateway, lock, eKey, record and passcode calls take an accessToken that comes from OAuth's
 * GetToken or RefreshToken.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Interfaces
{
    public interface IMobileLockOneClient
    {
        IOAuthService OAuth { get; }
        IUserService Users { get; }
        IGatewayService Gateways { get; }
        ILockService Locks { get; }
        ICardsService Cards { get; }
        IEkeyService Ekeys { get; }
        ILockRecords LockRecords { get; }
        IPasscodeService Passcodes { get; }
    }
}
