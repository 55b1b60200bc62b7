namespace Badging.Common.Helpers
{
    /// <summary>
    /// Static access to GalleLin.Common.FilesHelper for the badge helpers.
    /// </summary>
    public static class FilesHelper
    {
        public static void DeleteFile(string fileName, bool throwException = false)
        {
            new GalleLin.Common.FilesHelper().DeleteFile(fileName, throwException);
        }
    }
}
