/*
 * Declares the numeric result codes of a licensing library and one binary record. CKExplainEnum
 * sorts failures into categories numbered 1 to 13 plus 999. Each of the other enums is a separate
 * code set with 0 as success and failures negative. The general codes run from -112 to -100, apart
 * from the -22 to -1 range used by the other sets. Several members carry a Description with text
 * for display, and SiteCodeStruct is a packed, byte-exact layout of four 16-bit fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace GalleLin.Ultra.UI.Badge
{
    /// <summary>
    /// Values are explicit and not dense: 13 is followed by 999, so code that walks the categories
    /// must not assume a contiguous range.
    /// </summary>
    public enum CKExplainEnum
    {
        [System.ComponentModel.Description("")]
        CKAuthError            =  1,
        CKSiteCodeError     =  2,
        CKSaveSiteKeyError   =  3,
        CKRegisterTransferError   =  4,
        CKTransferOutError     =  5,
        CKTransferInError      =  6,
        CKDirectTransferError  =  7,
        CKInitializeError      =  8,
        CKReadyToTryError      =  9,
        CKKillLicenseError    =  10,
        CKAcquireError         = 11,
        CKHardDriveError       = 12,
        CKFloatSnapError       = 13,
        CKFossKeyCOMInternal  = 999,
        
    }
    /// <summary>
    /// Named values run without gaps from -22 to 0; CKAuthOk (0) is the only success value and
    /// every named failure is negative.
    /// </summary>
    public enum CKAuthErrorEnum
    {
        CKAuthKeyBadLocation     = -22,
        CKAuthTimeClockTampering = -21,
        CKAuthRstFileWriteProtect = -20,
        CKAuthNetworkNotAllowed   = -19,
        CKAuthNetMaxExceeded      = -18,
        CKAuthNetTableFileFail    = -17,
        [System.ComponentModel.Description("The user has attempted to reuse an old site key.")]
        CKAuthEntryCheckFail     = -16,
        CKAuthRstBadLocation     = -15,
        CKAuthRstBadCRC          = -14,
        CKAuthMissingRstFile     = -13,
        CKAuthNotEnoughRuns      = -12,
        CKAuthRunsRestricted     = -11,
        CKAuthTimeRunOut         = -10,
        CKAuthTimeSetBack        =  -9,
        CKAuthTimeTooEarly       =  -8,
        [System.ComponentModel.Description("The site key file is damaged or tampered with.")]
        CKAuthSiteKeyCRC         =  -7,
        CKAuthBadMasterKey       =  -6,
        CKAuthDifferent          =  -5,
        [System.ComponentModel.Description("The program has never been authorized at the current site.")]
        CKAuthNotPresent         =  -4,
        CKAuthBadPath            =  -3,
        CKAuthDisallowFloppy     =  -2,
        [System.ComponentModel.Description("FossKey has not been initialized.")]
        CKAuthInitFail           =  -1,
        CKAuthOk                 =   0
    }
    /// <summary>
    /// Same convention on a smaller range: 0 is CKKeyOk and -1 to -5 are failures.
    /// </summary>
    public enum CKKeyErrorEnum
    {
        CKKeyWrongAddOnType    =  -5,
        CKKeyNoLicenseToAddTo  =  -4,
        [System.ComponentModel.Description("The key file could not be written (disk may be full).")]
        CKKeyFileWriteFail     =  -3,
        [System.ComponentModel.Description("The key has likely been mistyped.")]
        CKKeyEntryCRCFail      =  -2,
        [System.ComponentModel.Description("The user is likely trying to reuse an old key.")]
        CKKeyEntryCheckFail =  -1,
        CKKeyOk             =   0
    }  
    public enum CKCodeErrorEnum
    {
        [System.ComponentModel.Description("The entry file could not be opened.")]
        CKCodeEntryFileOpenFail=  -2,
        [System.ComponentModel.Description("FossKey has not been initialized. ")]
        CKCodeFossKeyNotInit    =-1,
        CKCodeOk                =0
    }
    /// <summary>
    /// Spans -22 to 0 like the auth codes, so one integer means different things in the two enums,
    /// e.g. -22 is CKInitCompanyNotFound here but CKAuthKeyBadLocation above; a raw code can only
    /// be read once its enum is known.
    /// </summary>
    public enum CKInitErrorEnum
    {
        [System.ComponentModel.Description("The Company could not be located.")]
        CKInitCompanyNotFound       = -22,
        CKInitPreV6MasterKey        = -21,
        CKInitThunk16Unknown        = -20,
        CKInitThunk32Unknown        = -19,
        CKInitThunk16Tampered       = -18,
        CKInitThunk32Tampered       = -17,
        CKInitThunk16Version        = -16,
        CKInitThunk32Version        = -15,
        CKInit32Corrupt             = -14,
        CKInitThunk16Corrupt        = -13,
        CKInitThunk32Corrupt        = -12,
        CKInitThunkLibNotFound      = -11,
        CKInitMultipleCallToInit    = -10,
        CKInitWin32SNotPurchased    =  -9,
        CKInitWin95NotPurchased     =  -8,
        CKInitNT32BitNotPurchased   =  -7,
        CKInitNTNotPurchased        =  -6,
        CKInitNetworkNotPurchased   =  -5,
        CKInitKeyfileCreationFail   =  -4,
        CKInitBadProductName        =  -3,
        [System.ComponentModel.Description("The Master Key in the program source code is incorrect.")]
        CKInitMasterKeyCRCFail      =  -2,
        [System.ComponentModel.Description("The program file could not be located.")]
        CKInitFileNotFound          =  -1,
        CKInitOk                    =   0
    }
    public enum CKKillErrorEnum
    {
        [System.ComponentModel.Description("The protected program is not authorized.")]
        CKKillNotAutorized        = -2,
        [System.ComponentModel.Description("FossKey has not yet been initialized.")]
        CKKillInitFail            = -1,
        CKKillOk                  =  0
    }
    /// <summary>
    /// Has no zero member, so default(CKGeneralErrorEnum) is 0, a value with no name here; its -112
    /// to -100 range overlaps no code of the enums above.
    /// </summary>
    public enum CKGeneralErrorEnum
    {
        CKGeneralEasyLicNotAllowed     = -112,
        [System.ComponentModel.Description("All functions require an InitFossKey() function to be called and returned successfully in order to run.")]
        CKGeneralInitNotCalled         = -111,
        CKGeneralNetworkBadCrc         = -110,
        CKGeneralThunkBlocked         = -109,
        CKGeneralOldThunk              = -108,
        CKGeneralNoMemory              = -107,
        CKGeneralBadThunk 	           = -106,
        CKGeneralThunkFailure          = -105,
        CKGeneralInitNotSucceeded      = -104,
        CKGeneralNetworkBadReply       = -103, 
        CKGeneralNetworkNoCKServe      = -102, 
        CKGeneralNetworkDisconnected   = -101,    
        [System.ComponentModel.Description("Could not get the licensing information.")]
        CKGeneralFileInfoFail          = -100
    }
    /// <summary>
    /// Sequential layout with Pack = 1 places the four UInt16 fields at offsets 0, 2, 4 and 6 with
    /// no padding, so the struct marshals to exactly 8 bytes, e.g. for Marshal.SizeOf or
    /// PtrToStructure on an 8-byte buffer.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack = 1)]
    struct SiteCodeStruct
    {
        public UInt16 SerialID;
        public UInt16 vers;
        public UInt16 reserv;
        /// <summary>
        /// crc takes the last two bytes (offset 6); moving or resizing any field before it shifts
        /// it and changes the byte image.
        /// </summary>
        public UInt16 crc;
    }
}
