using System.Runtime.InteropServices;
using System.Linq;
using System.ComponentModel;
using System;

namespace GalleLin.ServerCommon.LicenseSDK
{
    /// <summary>
    /// Key errors.
    /// </summary>
    public enum CKAuthErrorEnum
    {
        /// <summary>
        /// The user is trying to transfer a key to a location where FossKey has not been authorized against.
        /// </summary>
        CKAuthKeyBadLocation = -22,
        /// <summary>
        /// No summary and no Description attribute, so a Description lookup finds nothing for this
        /// value. Values in this enum run from -22 to -1. CKAuthOk has no explicit value and
        /// follows -1, so it is 0. Every failure is negative.
        /// </summary>
        CKAuthTimeClockTampering = -21,
        /// <summary>
        /// FossKey's Rst file is write protected. FossKey can only operate on a write enabled file.
        /// </summary>
        CKAuthRstFileWriteProtect = -20,
        /// <summary>
        /// The same integer means different errors in different enums here. For example, -1 is
        /// CKAuthInitFail in this enum and CKInitFileNotFound in CKInitErrorEnum. A code can only
        /// be read together with the enum it came from.
        /// </summary>
        CKAuthNetworkNotAllowed = -19,
        /// <summary>
        /// The maximum number of floats has been reached, and new users may not run the protected program. Try again later.
        /// </summary>
        CKAuthNetMaxExceeded = -18,
        /// <summary>
        /// Fatal error with the network table file, which is used for float nets. Err is set to the Win32 error code used by CreateFile.
        /// </summary>
        CKAuthNetTableFileFail = -17,
        /// <summary>
        /// The user has attempted to reuse an old site key.
        /// </summary>
        [Description("The user has attempted to reuse an old site key.")]
        CKAuthEntryCheckFail = -16,
        /// <summary>
        /// The user has made too many attempts to run the software. This is an attempt to prevent a hacker from trying to guess a key that will work. 
        /// </summary>
        CKAuthRstBadLocation = -15,
        /// <summary>
        /// The kill file has been altered.
        /// </summary>
        CKAuthRstBadCRC = -14,
        /// <summary>
        /// The kill file could not be found.
        /// </summary>
        CKAuthMissingRstFile = -13,
        /// <summary>
        /// The user has exceeded the maximum allowable number of program runs.
        /// </summary>
        CKAuthNotEnoughRuns = -12,
        /// <summary>
        /// The user has attempted to run a software demonstration and has exceeded the maximum allowable number of program runs.
        /// </summary>
        CKAuthRunsRestricted = -11,
        /// <summary>
        /// The user has exceeded the license amount of run time.
        /// </summary>
        CKAuthTimeRunOut = -10,
        /// <summary>
        /// The user has set the clock back before 31 December 1994. This is since a changed clock is often used with a stolen serial number.
        /// </summary>
        CKAuthTimeSetBack = -9,
        /// <summary>
        /// The clock is set before the creation date of FossKey. This is since a changed clock is often used with a stolen serial number.
        /// </summary>
        CKAuthTimeTooEarly = -8,
        /// <summary>
        /// The site key file is damaged or tampered with.
        /// </summary>
        [Description("The site key file is damaged or tampered with.")]
        CKAuthSiteKeyCRC = -7,
        /// <summary>
        /// The master key does not correspond to this program.
        /// </summary>
        CKAuthBadMasterKey = -6,
        /// <summary>
        /// The file has been modified.
        /// </summary>
        CKAuthDifferent = -5,
        /// <summary>
        /// The program has never been authorized at the current location.
        /// </summary>
        [Description("The program has never been authorized at the current site.")]
        CKAuthNotPresent = -4,
        /// <summary>
        /// An Invalid path was specified in the key routines.
        /// </summary>
        CKAuthBadPath = -3,
        /// <summary>
        /// FossKey cannot operate on a floppy disk, since FossKey must write to the key in order to store the site key.
        /// </summary>
        CKAuthDisallowFloppy = -2,
        /// <summary>
        /// FossKey could not be initialized.
        /// </summary>
        [Description("FossKey has not been initialized.")]
        CKAuthInitFail = -1,
        /// <summary>
        /// Function returns OK status
        /// </summary>
        CKAuthOk
    }

    /// <summary>
    /// SiteCode errors. 
    /// </summary>
    public enum CKCodeErrorEnum
    {
        /// <summary>
        /// The entry file could not be opened. Do not use serial numbers with entry files.
        /// </summary>
        [Description("The entry file could not be opened.")]
        CKCodeEntryFileOpenFail = -2,
        /// <summary>
        /// Generating Site Code without calling the InitFossKey() function first, which is required to do any FossKey operations. 
        /// </summary>
        [Description("FossKey has not been initialized. ")]
        CKCodeFossKeyNotInit = -1,
        /// <summary>
        /// Function returns OK
        /// </summary>
        CKCodeOk
    }

    /// <summary>
    /// Kinds of licensing operations an error may come from.
    /// </summary>
    public enum CKExplainEnum
    {
        /// <summary>
        /// Starts at 1, so 0, the default value of this enum, matches no named member. Only this
        /// member carries a Description attribute.
        /// </summary>
        [Description("")]
        CKAuthError = 1,
        /// <summary>
        /// Members from here to CKFloatSnapError take the values 1 to 13 with no gaps.
        /// </summary>
        CKSiteCodeError = 2,
        CKSaveSiteKeyError = 3,
        CKRegisterTransferError = 4,
        CKTransferOutError = 5,
        CKTransferInError = 6,
        CKDirectTransferError = 7,
        CKInitializeError = 8,
        CKReadyToTryError = 9,
        CKKillLicenseError = 10,
        CKAcquireError = 11,
        CKHardDriveError = 12,
        CKFloatSnapError = 13,
        /// <summary>
        /// Set apart at 999, so members added after 13 do not collide with it until that number is
        /// reached.
        /// </summary>
        CKFossKeyCOMInternal = 999
    }

    /// <summary>
    /// Initialize FossKey errors. 
    /// </summary>
    public enum CKInitErrorEnum
    {
        /// <summary>
        /// The Company could not be located.
        /// </summary>
        [Description("The Company could not be located.")]
        CKInitCompanyNotFound = -22,
        /// <summary>
        /// Your program is using an old style (four digit) master key. Please contact Global Customer Service for further assistance on converting a four-digit key to a six-digit key. 
        /// </summary>
        CKInitPreV6MasterKey = -21,
        /// <summary>
        /// The thunk16.dll module has an unknown version and has been compromised.
        /// </summary>
        CKInitThunk16Unknown = -20,
        /// <summary>
        /// The thunk32.dll module has an unknown version and has been compromised.
        /// </summary>
        CKInitThunk32Unknown = -19,
        /// <summary>
        /// The thunk16.dll module has been tampered with and cannot be used. Missing one of the three files that make up FossKey.
        /// </summary>
        CKInitThunk16Tampered = -18,
        /// <summary>
        /// The thunk32.dll module has been tampered with and cannot be used.
        /// </summary>
        CKInitThunk32Tampered = -17,
        /// <summary>
        /// The thunk16.dll module is correct but is an older version than the current version.
        /// </summary>
        CKInitThunk16Version = -16,
        /// <summary>
        /// The thunk32.dll module is correct but is an older version than the current version.
        /// </summary>
        CKInitThunk32Version = -15,
        /// <summary>
        /// The protected program has been corrupted.
        /// </summary>
        CKInit32Corrupt = -14,
        /// <summary>
        /// The FossKey thunk16.dll module has become corrupted and cannot be used.
        /// </summary>
        CKInitThunk16Corrupt = -13,
        /// <summary>
        /// The thunk32.dll module has become corrupted and cannot be used.
        /// </summary>
        CKInitThunk32Corrupt = -12,
        /// <summary>
        /// The thunk16.dll module or thunk32.dll module is not installed to the LoadLibrary() default. For example, they should be in the Windows system directory. 
        /// </summary>
        CKInitThunkLibNotFound = -11,
        /// <summary>
        /// The InitFossKey() function should only be called once, at the beginning of the program. 
        /// </summary>
        CKInitMultipleCallToInit = -10,
        /// <summary>
        /// The Win32s version is not supported by your program.
        /// </summary>
        CKInitWin32SNotPurchased = -9,
        /// <summary>
        /// The Windows95 version is not supported by your program.
        /// </summary>
        CKInitWin95NotPurchased = -8,
        /// <summary>
        /// The 32-bit version is not supported by your program.
        /// </summary>
        CKInitNT32BitNotPurchased = -7,
        /// <summary>
        /// The NT version is not supported by your program.
        /// </summary>
        CKInitNTNotPurchased = -6,
        /// <summary>
        /// The Network version is not supported by your program.
        /// </summary>
        CKInitNetworkNotPurchased = -5,
        /// <summary>
        /// FossKey could not create its auxiliary file or files. For example, the directory could be write protected. The default directory is the same directory as the protected program
        /// </summary>
        CKInitKeyfileCreationFail = -4,
        /// <summary>
        /// The Product Name is required by FossKey. An empty string is invalid. Also, filenames are invalid.
        /// </summary>
        CKInitBadProductName = -3,
        /// <summary>
        /// The Master Key in the program source code is incorrect.
        /// </summary>
        [Description("The Master Key in the program source code is incorrect.")]
        CKInitMasterKeyCRCFail = -2,
        /// <summary>
        /// The program file could not be located.
        /// </summary>
        [Description("The program file could not be located.")]
        CKInitFileNotFound = -1,
        /// <summary>
        /// Function returns OK
        /// </summary>
        CKInitOk
    }

    /// <summary>
    /// Key entering errors/
    /// </summary>
    public enum CKKeyErrorEnum
    {
        /// <summary>
        /// The user entered an add-on license into a key. Not used by KeyConvert. 
        /// </summary>
        CKKeyWrongAddOnType = -5,
        /// <summary>
        /// The key being entered does not fit the correct master key. Not used by KeyConvert. 
        /// </summary>
        CKKeyNoLicenseToAddTo = -4,
        /// <summary>
        /// The key file could not be written (disk may be full). Not used by KeyConvert. 
        /// </summary>
        [Description("The key file could not be written (disk may be full).")]
        CKKeyFileWriteFail = -3,
        /// <summary>
        /// The key has likely been mistyped.
        /// </summary>
        [Description("The key has likely been mistyped.")]
        CKKeyEntryCRCFail = -2,
        /// <summary>
        /// The user is likely trying to reuse an old key.
        /// </summary>
        [Description("The user is likely trying to reuse an old key.")]
        CKKeyEntryCheckFail = -1,
        /// <summary>
        /// Function returns OK
        /// </summary>
        CKKeyOk
    }

    /// <summary>
    /// Kill authorization errors
    /// </summary>
    public enum CKKillErrorEnum
    {
        /// <summary>
        /// The protected program is not authorized.
        /// </summary>
        [Description("The protected program is not authorized.")]
        CKKillNotAutorized = -2,
        /// <summary>
        /// FossKey has not yet been initialized.
        /// </summary>
        [Description("FossKey has not yet been initialized.")]
        CKKillInitFail = -1,
        /// <summary>
        /// Function returns OK
        /// </summary>
        CKKillOk
    }


    /// <summary>
    /// KeyExplain General Errors.
    /// </summary>
    public enum CKGeneralErrorEnum
    {   /// <summary>
        /// The user is attempting to aquire (float) on a node that has not been enabled for floating. This error is margianlly helpful and should be used with the CKEASY_LIC_NOT_ALLOWED macros in KeyLib.h
        /// </summary>
        CKGeneralEasyLicNotAllowed = -112,
        /// <summary>
        /// All functions require an InitFossKey() function to be called and returned successfully in order to run.
        /// </summary>
        [Description("All functions require an InitFossKey() function to be called and returned successfully in order to run.")]
        CKGeneralInitNotCalled = -111,
        /// <summary>
        /// No summary and no Description attribute. General codes run from -100 to -112, a range
        /// that no other enum in this file uses. This enum has no member for 0.
        /// </summary>
        CKGeneralNetworkBadCrc = -110,
        /// <summary>
        /// The u32thnk.dll, used in Win9x, was not able to load a 16 bit thunk dll. That is, it was unable to thunk back to Win16. 
        /// </summary>
        CKGeneralThunkBlocked = -109,
        /// <summary>
        /// The thunk interface is out of date (should not happen, common error if user bastardizes the thunk16.dll or thunk32.dll file.
        /// </summary>
        CKGeneralOldThunk = -108,
        /// <summary>
        /// An internal memory failure in FossKey.
        /// </summary>
        CKGeneralNoMemory = -107,
        /// <summary>
        /// The licensing technology is not of the correct version. This should never happen.
        /// </summary>
        CKGeneralBadThunk = -106,
        /// <summary>
        /// FossKey was unable to get an answer back from either the thunk16.dll file, or the networkserver. 
        /// </summary>
        CKGeneralThunkFailure = -105,
        /// <summary>
        /// InitFossKey returned an error that was not reported to the user by some means.
        /// </summary>
        CKGeneralInitNotSucceeded = -104,
        /// <summary>
        /// FossKey was unable to succesfully talk with the ckserve network service.
        /// </summary>
        CKGeneralNetworkBadReply = -103,
        /// <summary>
        /// The ckserve network service could not be found (is it running); was not able to find the pipe (do you have TCP/IP configured).
        /// </summary>
        CKGeneralNetworkNoCKServe = -102,
        /// <summary>
        /// FossKey has been unable to access the network. Am I not raelly on the network, were the pipes unavailabel? ? 
        /// </summary>
        CKGeneralNetworkDisconnected = -101,
        /// <summary>
        /// Could not get the licensing information.
        /// </summary>
        [Description("Could not get the licensing information.")]
        CKGeneralFileInfoFail = -100

    }

    /// <summary>
    /// SiteCode and KeyString.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct SiteCodeStruct
    {
        /// <summary>
        /// Pack = 1 and the field order fix the layout at 8 bytes: SerialID at offset 0, vers at 2,
        /// reserv at 4 and crc at 6. Reordering, resizing or adding a field changes the bytes
        /// StructToByte produces and the layout ByteToStruct fills.
        /// </summary>
        public ushort SerialID;
        /// <summary>
        /// The struct has no access modifier, so it is internal to this assembly.
        /// </summary>
        public ushort vers;
        public ushort reserv;
        /// <summary>
        /// Marshal copies each ushort in host byte order, so the byte order inside each 2-byte
        /// field follows the machine.
        /// </summary>
        public ushort crc;
    }
}
