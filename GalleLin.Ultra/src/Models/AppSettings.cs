/*
 * Loads per-user settings from UserSettings.json in a "Millennium Ultra" folder under the local
 * application data folder when constructed, and writes the whole object back there when Save is
 * called. Values missing from the file, or a file that cannot be read, leave the defaults set by
 * AppSettingsBase. Errors while loading or saving are caught and passed to the logger, not thrown.
 */
using GalleLin.Common;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.Models
{
    public class AppSettings : AppSettingsBase
    {
        private readonly ILoggerAdapter<AppSettings> logger;
        private readonly IFilesHelper filesHelper;

        public AppSettings(ILoggerAdapter<AppSettings> logger, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.filesHelper = filesHelper;

            try
            {
                string userSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", "UserSettings.json");
                if (File.Exists(userSettingsFile))
                {
                    // Read as the base type, so only the settings properties are bound; a file
                    // holding the JSON literal null gives null and is skipped below.
                    var settings = JsonConvert.DeserializeObject<AppSettingsBase>(File.ReadAllText(userSettingsFile));
                    if (settings != null)
                    {
                        CommonMapper.ValueTypeMap<AppSettingsBase, AppSettings>(settings, this);
                        // CurrentVersion is set here straight from the file, whatever the mapper
                        // above copied.
                        base.CurrentVersion = settings.CurrentVersion;
                    }
                }
            }
            catch (Exception exc)
            {
                logger?.LogError(exc, this.GetFullName());
            }
        }

        public void Save()
        {
            try
            {
                string appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra");
                if (!Directory.Exists(appFolder))
                {
                    // WriteAllText does not create missing folders, so the folder is made first on
                    // the first save.
                    Directory.CreateDirectory(appFolder);
                }

                string settingsFilePath = Path.Combine(appFolder, "UserSettings.json");
                // Overwrites any earlier file in full; indented output keeps it readable by hand.
                File.WriteAllText(settingsFilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
            catch (Exception exc)
            {
                logger?.LogError(exc, this.GetFullName());
            }
        }
    }
}
