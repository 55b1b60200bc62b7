/*
 * Lists the file extensions allowed for import uploads.
 */
namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public static class PublicConst
    {
        public static readonly string[] AllowedExtensions = [".zip", ".xls", ".xlsx", ".csv", ".txt"];
    }
}
