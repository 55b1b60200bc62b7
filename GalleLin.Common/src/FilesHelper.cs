/*
 * Wraps System.IO for IFilesHelper. It clears, copies and moves directories, and copies and
 * deletes files, swallowing errors unless ThrowException is set. It also grants Windows-only ACL
 * rules and builds a shared temp folder with uniquely named work directories under it. FileCopy
 * and MoveFile delete an existing destination first, because File.Copy and File.Move without
 * overwrite fail when the target exists. WaitReady polls until a file can be opened for
 * read/write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;

namespace GalleLin.Common {
    public class FilesHelper : IFilesHelper {
        /// <summary>
        /// Deletes only top-level files; subdirectories and the folder itself remain. The first
        /// failure ends the loop.
        /// </summary>
        public void ClearDirectory(string DirectoryName, bool ThrowException = false) {
            try {
                foreach (var file in Directory.GetFiles(DirectoryName, "*.*")) {
                    File.Delete(file);
                }
            } catch {
                if (ThrowException) throw;
            }
        }

        /// <summary>
        /// Copies only top-level files. GetFiles sits outside any try, so a missing Source throws
        /// even when ThrowException is false.
        /// </summary>
        public void CopyDirectory(string Source, string Destination, bool ThrowException = false) {
            foreach (var file in Directory.GetFiles(Source, "*.*")) {
                this.FileCopy(file, Path.Combine(Destination, Path.GetFileName(file)), ThrowException);
            }
        }

        public void DeleteDirectory(string DirectoryName, bool ThrowException = false) {
            try {
                if (Directory.Exists(DirectoryName)) {
                    Directory.Delete(DirectoryName, true);
                }
            } catch {
                if (ThrowException) throw;
            }
        }

        public void DeleteFile(string FileName, bool ThrowException = false) {
            try {
                if (File.Exists(FileName)) {
                    File.Delete(FileName);
                }
            } catch {
                if (ThrowException) throw;
            }
        }

        public void FileCopy(string source, string destination, bool ThrowException = false) {
            // If this delete fails silently, File.Copy below then fails on the destination that is
            // still present.
            if (File.Exists(destination)) {
                this.DeleteFile(destination, ThrowException);
            }

            try {
                File.Copy(source, destination);
            } catch {
                if (ThrowException) throw;
            }
        }

        /// <summary>
        /// Copies each file, then deletes it from Source only if its copy succeeded; the Source
        /// folder itself remains.
        /// </summary>
        public void MoveDirectory(string Source, string Destination, bool ThrowException = false) {
            foreach (var file in Directory.GetFiles(Source, "*.*")) {
                try {
                    // Passing true makes a failed copy throw here, which skips File.Delete and
                    // keeps the source file. The outer ThrowException decides whether that failure
                    // ends the loop.
                    this.FileCopy(file, Path.Combine(Destination, Path.GetFileName(file)), true);
                    File.Delete(file);
                } catch {
                    if (ThrowException) throw;
                }
            }
        }

        /// <summary>
        /// Adds a full-control allow rule for the given well-known SID to the file's existing ACL.
        /// On other platforms it does nothing.
        /// </summary>
        public void ChangeFilePermissions(string FileName, WellKnownSidType sid) {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                var fileInfo = new FileInfo(FileName);
                var fileSecurity = new FileSecurity(FileName, AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group);
                var securityIdentifier = new SecurityIdentifier(sid, null);
                fileSecurity.AddAccessRule(new FileSystemAccessRule(
                       securityIdentifier,
                       FileSystemRights.FullControl,
                       AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
            }
        }

        public void ChangeDirPermissions(string path, WellKnownSidType sid) {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                var dirInfo = new DirectoryInfo(path);

                DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
                var securityIdentifier = new SecurityIdentifier(sid, null);
                // The inheritance flags make the grant also apply to files and subfolders created
                // inside the directory later.
                dirSecurity.AddAccessRule(new FileSystemAccessRule(
                       securityIdentifier,
                       FileSystemRights.FullControl,
                       InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                       PropagationFlags.None,
                       AccessControlType.Allow));

                dirInfo.SetAccessControl(dirSecurity);
            }
        }

        public string GetTempPath() {
            // Prefers the machine-level TEMP variable over the per-user temp path, so processes
            // running as different users resolve the same folder.
            string path = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(path)) {
                path = System.IO.Path.GetTempPath();
            }

            return path;
        }

        public string CreateTempDirectory() {
            string configDir = Path.Combine(GetTempPath(), "MillenniumGalleLin");
            if (!Directory.Exists(configDir)) {
                Directory.CreateDirectory(configDir);
                // Permissions are widened to the world SID only when this call creates the folder;
                // a folder that already exists keeps its ACL.
                this.ChangeDirPermissions(configDir, WellKnownSidType.WorldSid);
            }
            return configDir;
        }

        public void MoveFile(string source, string destination) {
            // Deletes the destination with errors thrown, because File.Move fails when the target
            // exists.
            if(File.Exists(destination)) {
                this.DeleteFile(destination, true);
            }

            File.Move(source, destination);
        }

        public bool Exists(string path) {
            return File.Exists(path);
        }

        public byte[] ReadAllBytes(string path) {
            return File.ReadAllBytes(path);
        }

        public string ReadAllText(string path) {
            return File.ReadAllText(path);
        }

        public string[] GetFiles(string path, string searchPattern) {
            return Directory.GetFiles(path, searchPattern);
        }

        public string CreateNewTempDirectory(string subDirectory = null) {
            var parentDirectory = CreateTempDirectory();
            if (!String.IsNullOrEmpty(subDirectory)) {
                parentDirectory = Path.Combine(parentDirectory, subDirectory);
                if (!Directory.Exists(parentDirectory)) {
                    Directory.CreateDirectory(parentDirectory);
                }
            }

            string result;
            // Tries up to 10 random names. If every one already exists, the last path is returned
            // without being created.
            int retryCount = 10;
            do {
                result = Path.Combine(parentDirectory, Path.GetRandomFileName());
                if (!Directory.Exists(result)) {
                    Directory.CreateDirectory(result);
                    break;
                }

                --retryCount;
            } while (retryCount > 0);

            return result;            
        }

        public void WriteAllLines(string path, IEnumerable<string> contents, bool ThrowException = false) {
            try {
                // The old file is removed with its errors swallowed; ThrowException governs only
                // failures of the write itself.
                this.DeleteFile(path);
                System.IO.File.WriteAllLines(path, contents);
            } catch {
                if (ThrowException) throw;
            }
        }

        public string GetSafeFileName(string filename, string replaceChar = "") {
            if (string.IsNullOrEmpty(filename)) {
                return string.Empty;
            }

            // Splits on every invalid file-name or path character and rejoins with replaceChar.
            // For example, "a/b" with "_" becomes "a_b", and with the default "" it becomes "ab".
            return string.Join(replaceChar, filename.Split(Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars()).ToArray()));
        }

        /// <summary>
        /// Retries every 500 ms until the file opens for read/write with shared access, with no
        /// timeout. A missing file or a lock (IOException) keeps the loop waiting.
        /// </summary>
        public async Task WaitReady(string fileName) {
            while(true) {
                try {
                    using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)) {
                        if (fileStream != null) {
                            break;
                        }
                    }
                } catch(FileNotFoundException) {
                } catch(IOException) {
                } catch(UnauthorizedAccessException) {
                    // Access denial ends the wait even though the file never opened.
                    break;
                }

                await Task.Delay(500);
            }
        }
    }
}
