/*
 * Looks for a file inside a named subfolder, starting at a base directory and moving up one parent
 * at a time until it finds the file or passes the root, in which case it returns an empty string.
 */
namespace GalleLin.ExTasks.Tableau.Common
{
    public static class FindDirectoryHelper
    {
        public static string FindDirectory(string BaseDirectory, string SubFolderName, string FileName)
        {
            string currentPath = BaseDirectory;
            string fullPathCandidate = System.IO.Path.Combine(currentPath, SubFolderName, FileName);

            while (!System.IO.File.Exists(fullPathCandidate))
            {
                // With base /app/bin, subfolder Tableau and file X.dll, the checks go
                // /app/bin/Tableau/X.dll, /app/Tableau/X.dll, /Tableau/X.dll, and then the parent
                // of the root is null, which ends the search.
                currentPath = System.IO.Path.GetDirectoryName(currentPath);

                if (string.IsNullOrEmpty(currentPath))
                {
                    return string.Empty;
                }

                fullPathCandidate = System.IO.Path.Combine(currentPath, SubFolderName, FileName);
            }

            return fullPathCandidate;
        }
    }
}
