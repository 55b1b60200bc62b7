/*
 * Declares file and directory operations: delete, copy, move, clear, permission changes, temp
 * paths, reads, writes, a safe-name helper and an awaitable readiness wait. Several methods take
 * an optional ThrowException flag that defaults to false, so a caller that omits it passes false.
 * Only the temp-directory, read, list, exists and safe-name methods return data; the rest act
 * through side effects.
 */
using System.Threading.Tasks;
using System.Security.Principal;
using System.Collections.Generic;

namespace GalleLin.Common.Interfaces
{
    public interface IFilesHelper
    {
        void DeleteFile(string FileName, bool ThrowException = false);
        void ClearDirectory(string DirectoryName, bool ThrowException = false);
        void FileCopy(string source, string destination, bool ThrowException = false);
        void CopyDirectory(string Source, string Destination, bool ThrowException = false);
        void DeleteDirectory(string DirectoryName, bool ThrowException = false);
        void MoveDirectory(string Source, string Destination, bool ThrowException = false);
        /// <summary>
        /// Permissions are given as a WellKnownSidType from System.Security.Principal, a well-known
        /// security identifier kind, rather than as an account name.
        /// </summary>
        void ChangeFilePermissions(string FileName, WellKnownSidType sid);
        string GetTempPath();
        string CreateTempDirectory();
        void ChangeDirPermissions(string path, WellKnownSidType sid);
        void MoveFile(string source, string destination);
        bool Exists(string path);
        byte[] ReadAllBytes(string path);
        string ReadAllText(string path);
        string[] GetFiles(string path, string searchPattern);
        string CreateNewTempDirectory(string subDirectory = null);
        void WriteAllLines(string path, IEnumerable<string> contents, bool ThrowException = false);
        string GetSafeFileName(string filename, string replaceChar = "");
        Task WaitReady(string fileName);
    }
}
