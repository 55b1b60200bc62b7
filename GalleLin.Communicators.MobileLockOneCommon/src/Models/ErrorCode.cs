/*
 * Names the numeric error codes. Every member but OK has a Description attribute with readable
 * text. Codes are OK at 0, positive from 1 to 90000, or negative from -3 to -9999. Members are not
 * declared in numeric order, so sorting by value gives a different order. A number the enum does
 * not name still casts in: Enum.IsDefined returns false and ToString returns the digits, so
 * (ErrorCode)20003 prints as "20003".
 */
using System.ComponentModel;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public enum ErrorCode
    {
        /// <summary>
        ///  Default value in the response model. The API response has probably de-serialized incorrectly
        /// </summary>
        [Description("Unknown error code")]
        UnknownErrorCode = -9999,
        /// <summary>
        /// default(ErrorCode) is OK, the zero value, so UnknownErrorCode appears only where -9999
        /// is assigned explicitly. OK is the one member without a Description, so reading
        /// DescriptionAttribute by reflection finds none for it.
        /// </summary>
        OK = 0,
        [Description("Failed or means no")]
        FailedOrMeansNo = 1,
        /// <summary>
        /// The five-digit positive codes come in blocks by leading digit: 1xxxx under client,
        /// token, grant and refresh_token names, 2xxxx for lock admin and key, 3xxxx for accounts,
        /// passwords and the call limit, 8xxxx for date and JSON format, and 9xxxx for the server
        /// error.
        /// </summary>
        [Description("Invalid client_id")]
        InvalidClientId = 10000,
        [Description("Invalid client")]
        InvalidClient = 10001,
        [Description("Invalid token")]
        InvalidToken = 10003,
        [Description("Invalid grant")]
        InvalidGrant = 10004,
        [Description("Invalid account or invalid password")]
        InvalidAccountOrInvalidPassword = 10007,
        [Description("Invalid refresh_token")]
        InvalidRefreshToken = 10011,
        [Description("Not lock admin")]
        NotLockAdmin = 20002,
        [Description("Not exists key")]
        NotExistsKey = 20004,
        [Description("Invalid username, only English character and digits are allowed")]
        InvalidUsername = 30002,
        [Description("Existing registered users")]
        ExistingRegisteredUsers = 30003,
        [Description("Invalid userid to delete")]
        InvalidUserIdToDelete = 30004,
        /// <summary>
        /// Matches the IUserService notes that UserRegister and ResetPassword take MD5-encoded
        /// passwords.
        /// </summary>
        [Description("Password must be md5 encrypted")]
        PasswordMustBeMd5Encrypted = 30005,
        [Description("Exceeds the restrictions of API call number")]
        ExceedsApiCallRestrictions = 30006,
        [Description("Date must be current time, in 5 minutes")]
        DateMustBeCurrentTime = 80000,
        [Description("Invalid json format")]
        InvalidJsonFormat = 80002,
        [Description("Internal server error")]
        InternalServerError = 90000,
        /// <summary>
        /// Negative codes start here. They are grouped by topic rather than by value, so -3 sits
        /// next to -2018 and -4063.
        /// </summary>
        [Description("Invalid Parameter")]
        InvalidParameter = -3,
        [Description("Permission Denied")]
        PermissionDenied = -2018,
        [Description("Please delete/transfer all your locks first")]
        DeleteTransferAllLocksFirst = -4063,
        [Description("Lock does not exist")]
        LockDoesNotExist = -1003,
        [Description("Frozen lock. Cannot operate on it now")]
        FrozenLockCannotOperate = -2025,
        [Description("Cannot Transfer Lock(s) to Yourself")]
        CannotTransferLocksToYourself = -3011,
        [Description("The function is not supported for this lock")]
        FunctionNotSupportedForLock = -4043,
        [Description("Run out of memory")]
        RunOutOfMemory = -4056,
        [Description("NB Device is not registered")]
        NBDeviceNotRegistered = -4067,
        [Description("Auto locking period invalid")]
        AutoLockingPeriodInvalid = -4082,
        [Description("eKey does not exist")]
        EKeyDoesNotExist = -1008,
        [Description("An identical Name exists. Please choose a different Name.")]
        IdenticalNameExists = -1016,
        [Description("This Group does not exist")]
        GroupDoesNotExist = -1018,
        [Description("Cannot send eKey to this account which has been bound to another account")]
        CannotSendEKeyToBoundAccount = -1027,
        [Description("You cannot send an eKey to Yourself")]
        CannotSendEKeyToYourself = -2019,
        [Description("You cannot send an eKey to the Admin")]
        CannotSendEKeyToAdmin = -2020,
        [Description("Can't change the time period now")]
        CantChangeTimePeriod = -2023,
        [Description("Failed. The eKey can only be sent to a registered account")]
        FailedEKeySentToRegisteredAccount = -4064,
        [Description("No password data of this lock")]
        NoPasswordDataOfLock = -1007,
        [Description("Invalid Password")]
        InvalidPassword = -2009,
        [Description("Invalid Passcode. Passcode should be between 6 - 9 Digits in length")]
        InvalidPasscode = -3006,
        [Description("The same passcode already exists. Please use another one")]
        SamePasscodeExists = -3007,
        [Description("A Passcode that has never been used on the Lock cannot be changed")]
        CannotChangeUnusedPasscode = -3008,
        [Description("There is NO SPACE to store Customized Passcodes. Please Delete Un-Used Customized Passcodes and try again")]
        NoSpaceForCustomizedPasscodes = -3009,
        [Description("The Lock is not connected to any Gateway")]
        LockNotConnectedToGateway = -2012,
        [Description("The gateway is offline. Please check and try again")]
        GatewayOffline = -3002,
        [Description("The gateway is busy. Please try again later")]
        GatewayBusy = -3003,
        [Description("Cannot Transfer Gateway(s) to Yourself")]
        CannotTransferGatewayToYourself = -3016,
        [Description("Network not configed. Please config the network and try again")]
        NetworkNotConfigured = -3034,
        [Description("Wifi lock is in power saving mode, please turn off power saving and try again")]
        WifiLockInPowerSavingMode = -3035,
        [Description("The lock is offline. Please check and try again")]
        LockOffline = -3036,
        [Description("The lock is busy. Please try again later")]
        LockBusy = -3037,
        [Description("No such Gateway exists")]
        NoSuchGatewayExists = -4037,
        /// <summary>
        /// Card and fingerprint codes end the list. A new member needs a number that is not already
        /// used, because when two names share one value, ToString may return either name.
        /// </summary>
        [Description("This IC Card does not exist")]
        ICCardDoesNotExist = -1021,
        [Description("This Fingerprint does not exist")]
        FingerprintDoesNotExist = -1023,
    }
}
