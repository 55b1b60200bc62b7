/*
 * Reserves a file path, by default a random name in a shared BadgeTemp folder under a helper-made
 * temp directory, and deletes that file on disposal.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Windows;

using Microsoft.Extensions.DependencyInjection;

using GalleLin.Common;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.UI.Badge
{
    internal class FileStreamWrapper : IDisposable
    {
        readonly IServiceProvider _ServiceProvider;
        readonly IFilesHelper _FilesHelper;

        public String FilePath { get; private set; }

        public FileStreamWrapper() : this(String.Empty) { }

        public FileStreamWrapper(String filePath)
        {
            // Needs Application.Current to be an App; otherwise the cast yields null and this line
            // throws.
            this._ServiceProvider = (Application.Current as App).serviceProvider;
            this._FilesHelper = this._ServiceProvider.GetService<IFilesHelper>();

            if (String.IsNullOrEmpty(filePath))
            {
                var tempDir = this._FilesHelper.CreateTempDirectory();
                tempDir = Path.Combine(tempDir, "BadgeTemp");

                // World permissions are set only when the folder is first created; an existing
                // folder is reused unchanged.
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                    this._FilesHelper.ChangeDirPermissions(tempDir, WellKnownSidType.WorldSid);
                }

                // Only a name is chosen here; no file is created.
                filePath = Path.Combine(tempDir, Path.GetRandomFileName());
            }
            this.FilePath = filePath;
        }

        public void Dispose()
        {
            // Deletes the file even when the caller supplied the path.
            this._FilesHelper?.DeleteFile(this.FilePath, false);
        }
    }
}
