/*
 * Result codes for the license operations in FossKey, one enum per operation family, each member
 * carrying a Description that FossKey.ExplainErr reads through reflection. The same integer
 * appears in several enums (for example -1, -2, -108 and -125), so a bare code means nothing
 * without knowing which operation returned it. ExplainErr takes that operation as a separate
 * argument for this reason. Any code of -100 or below is looked up in CKGeneralErrorEnum whatever
 * the operation. The int values are what the public FossKey methods return, so changing a value
 * changes what callers receive.
 */
using System.ComponentModel;

namespace GalleLin.ServerCommon.LicenseSDK
{
	/// <summary>
	/// Codes not tied to one operation; SaveSiteKey returns CKGeneralInitNotCalled (-124) when
	/// InitFossKey has not succeeded, and ExplainErr explains every code of -100 or below from this
	/// enum.
	/// </summary>
	internal enum CKGeneralErrorEnum
	{
		[Description("The command was performed successfully.")]
		CKGeneralNoError = 0,
		[Description("The Initialize command has not been performed. It must be performed before issuing this command.")]
		CKGeneralNoInit = -101,
		[Description("The command relied on an internal file which could not be opened.")]
		CKGeneralInternalFileError = -2,
		[Description("The command encountered an undefined (miscellaneous) error.")]
		CKGeneralUndefinedError = -1,
		[Description("The command failed because the FossKey was not authorized to use the requested function, or because the FossKey is running in demo mode.")]
		CKGeneralAccessDenied = -103,
		[Description("A FossKey-writing command failed because it could not write to the FossKey data file.")]
		CKGeneralWriteFileFailed = -126,
		[Description("This command must be finished (using CKInitialize2) before calling this command.")]
		CKGeneralInitNotCalled = -124
	}

	/// <summary>
	/// Results of InitFossKey: 0 on success or when already initialized, CKInitCompanyNotFound when
	/// the company lookup returns an empty list, and CKInitMasterKeyCRCFail for any other
	/// exception, such as a key string that does not parse as hex.
	/// </summary>
	internal enum CKInitErrorEnum
	{
		[Description("The command was performed successfully.")]
		CKInitOk = 0,
		[Description("An error occurred while opening a FossKey data file (rst.dat, rstcs.dat, rst.pst, etc.).")]
		CKInitFileOpenFail = -2,
		[Description("An unspecified error occurred during operation.")]
		CKInitOkButDemo = -1,
		[Description("An unspecified error occurred during operation.")]
		CKInitMasterKeyCheckFail = -112,
		[Description("An unspecified error occurred during operation.")]
		CKInitUserKeyError1 = -113,
		[Description("An unspecified error occurred during operation.")]
		CKInitUserKeyError2 = -114,
		[Description("An unspecified error occurred during operation.")]
		CKInitEntryCheckFail = -115,
		[Description("An unspecified error occurred during operation.")]
		CKInitUserKeyCRCFail = -116,
		[Description("An unspecified error occurred during operation.")]
		CKInitMasterKeyCRCFail = -121,
		[Description("An unspecified error occurred during operation.")]
		CKInitNotInitialized = -125,
		[Description("An unspecified error occurred during operation.")]
		CKInitCompanyNotFound = -127
	}

	/// <summary>
	/// Results of GetSiteCode: -1 is the starting value and is returned when InitFossKey has not
	/// succeeded, and -2 covers any exception raised while the code is built.
	/// </summary>
	internal enum CKCodeErrorEnum
	{
		[Description("The command failed because the FossKey was not properly initialized.")]
		CKCodeFossKeyNotInit = -1,
		[Description("The site code could not be generated due to an error in an internal FossKey data file.")]
		CKCodeEntryFileOpenFail = -2,
		[Description("The command executed successfully - a new site code was generated in the string variable.")]
		CKCodeOk = 0
	}

	/// <summary>
	/// Results of SaveSiteKey besides the general and auth codes it can also return; it throws
	/// CKKeyEntryCRCFail for a malformed key longer than one character and CKKeyEntryCheckFail when
	/// the decoded data fails its CRC test.
	/// </summary>
	internal enum CKKeyErrorEnum
	{
		[Description("The command was performed successfully.")]
		CKKeyNoError = 0,
		[Description("The requested site key was already recorded on the FossKey Dongle. FossKey does not permit multiple site keys to be recorded on a single dongle.")]
		CKKeyDuplicateKey = -104,
		[Description("The site key was not accepted by the FossKey, possibly due to a transcription error.")]
		CKKeyCrcError = -105,
		[Description("The site key failed its checksum test, possibly due to a transcription error.")]
		CKKeyEntryCRCFail = -106,
		[Description("The decoded site key does not match this installation.")]
		CKKeyEntryCheckFail = -108,
		[Description("FossKey was not able to write to an internal FossKey data file. This could be due to write protection, low space, or some other accessibility issue for the file.")]
		CKKeyFileAccessFailure = -110,
		[Description("The site key was accepted by the FossKey - however, the FossKey was not licensed to accept the site key at this time. A Y3K bug is the usual cause.")]
		CKKeyTooOldToWrite = -120
	}

	/// <summary>
	/// Results of GetAuthorization2, which uses -1, -102, -107 and -108 here; SaveSiteKey also
	/// returns CKAuthNotPresent when the key it is given is one character or shorter and fails
	/// validation.
	/// </summary>
	internal enum CKAuthErrorEnum
	{
		[Description("A site key was found and decoded - the command was successful. Your app may continue with the promise of the site key.")]
		CKAuthOk = 0,
		[Description("CKGetAuthorization could not open FossKey's internal data files. Perhaps FossKey was mis-set-up in some way.")]
		CKAuthInitFail = -1,
		[Description("No site key could be found. Your app may not operate according to the manner auth was requested.")]
		CKAuthNotPresent = -102,
		[Description("FossKey was unable to read one of its internal data files for an unknown reason. This could be due to write protection, low space, or some other unusual error.")]
		CKAuthSiteKeyCRC = -107,
		[Description("The FossKey hardware device has been tampered with by accessing the case, which generally erases the site key. Please contact Rainbow Technologies to get a replacement hardware device.")]
		CKAuthEntryCheckFail = -108,
		/// <summary>
		/// The only positive value among these codes, so a caller testing for a result of 0 would
		/// treat it as a failure.
		/// </summary>
		[Description("The command was performed successfully (strMETER variable is valid).")]
		CKMeterOk = 1,
		[Description("The site key is old and requires a supplement to make it new again. Contact Rainbow Technologies for assistance with this.")]
		CKAuthRestrictedUse = -100,
		[Description("The command failed: the software or metering is block and requires a new license (strMETER variable may be valid)")]
		CKMeterBlock = -125
	}

	/// <summary>
	/// Results of KillLicense; KillLicense also returns -3 for any unexpected exception, so
	/// CKKillNotAutorized alone does not show that no license was stored.
	/// </summary>
	internal enum CKKillErrorEnum
	{
		[Description("The command was performed successfully.")]
		CKKillOk = 0,
		[Description("The Initialize command has not been performed. It must be performed before issuing this command.")]
		CKKillInitFail = -1,
		[Description("A FossKey internal file could not be opened. This is generally a miscellaneous error; ensure the FossKey device(s) are connected and that there are no other software applications conflicting with FossKey.")]
		CKKillFileOpenFail = -2,
		[Description("The FossKey device has no site codes installed, or the FossKey computer lockdown is activated.")]
		CKKillNotAutorized = -3
	}
}
