/*
 * Numbers the settings keys of a cardholder import task from 0 to 15: folders 0 to 4, file and
 * import options 5 to 11, logging and enable switches 12 to 15.
 */
namespace GalleLin.Common
{
    public enum CardholderImportConfig
    {
        LogFolder = 0,
        HotFolder = 1,
        CompleteFolder = 2,
        ImageFolder = 3,
        SignatureFolder = 4,

        FileType = 5,
        FileMask = 6,
        ImportRules = 7,
        AllowDelete = 8,
        DontReplaceAccessLevel = 9,
        ImportNewDropDownEntries = 10,
        HeaderIncluded = 11,

        AllowLogging = 12,
        AssignToTenant = 13,
        IsTaskEnabled = 14,
        Enabled = 15,
    }

}
