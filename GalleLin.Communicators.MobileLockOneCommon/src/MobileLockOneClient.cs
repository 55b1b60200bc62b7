/*
 * Gives one entry point to the lock API, exposing a service per area such as OAuth, users,
 * gateways, locks, cards, e-keys, records and passcodes. Each service is built on first access
 * from the URL and client id held here and is then reused for the life of this client. Only the
 * OAuth and user services also receive the client secret.
 */
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Services;

namespace GalleLin.Communicators.MobileLockOneCommon.API
{
    public class MobileLockOneClient : IMobileLockOneClient
    {
        private string _Url;
        private string _ClientId;
        private string _ClientSecret;

        private IOAuthService _OAuth;
        /// <summary>
        /// The `??` pattern creates the service the first time the property is read and returns the
        /// cached instance after that.
        /// </summary>
        public IOAuthService OAuth => _OAuth ?? (_OAuth = new OAuthService(_Url, _ClientId, _ClientSecret));

        private IUserService _Users;
        public IUserService Users => _Users ?? (_Users = new UserService(_Url, _ClientId, _ClientSecret));

        private IGatewayService _Gateways;
        public IGatewayService Gateways => _Gateways ?? (_Gateways = new GatewayService(_Url, _ClientId));

        private ILockService _Locks;
        public ILockService Locks => _Locks ?? (_Locks = new LockService(_Url, _ClientId));

        private ICardsService _Cards;
        /// <summary>
        /// CardsService parses the URL as an absolute URI in its base constructor, so a malformed
        /// URL throws when Cards is first read, not when this client is constructed.
        /// </summary>
        public ICardsService Cards => _Cards ?? (_Cards = new CardsService(_Url, _ClientId));

        private IEkeyService _Ekeys;
        public IEkeyService Ekeys => _Ekeys ?? (_Ekeys = new EkeyService(_Url, _ClientId));

        private ILockRecords _LockRecords;
        public ILockRecords LockRecords => _LockRecords ?? (_LockRecords = new LockRecordService(_Url, _ClientId));

        private IPasscodeService _Passcodes;
        public IPasscodeService Passcodes => _Passcodes ?? (_Passcodes = new PasscodeService(_Url, _ClientId));

        public MobileLockOneClient(string url, string clientId, string clientSecret)
        {
            _Url = url;
            _ClientId = clientId;
            _ClientSecret = clientSecret;
        }
    }
}
