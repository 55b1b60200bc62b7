/*
 * Outcome codes with fixed values from 0 to 9; ValidLicense is 0, so an unset result reads as a
 * valid license.
 */
namespace GalleLin.Common
{
    public enum LicenseValidatorToolsResult
    {
        ValidLicense = 0,
        NoDestinationDirectorySpecified = 1,
        DestinationDirectoryNotExists = 2,
        AppSettingsNotExists = 3,
        NoLicenseFound = 4,
        DemoLicense = 5,
        LicenseExpired = 6,
        ExecutionError = 7,
        WrongAppSettings = 8,
        WrongSqlServerType = 9
    }
}
