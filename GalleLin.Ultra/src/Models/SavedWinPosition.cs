/*
 * Keeps the operator, company and open camera windows between sessions as indented JSON in one
 * file under the user's local application data. Load fills this same instance and Save writes it
 * back; both log any failure instead of throwing it.
 */
using System.IO;
using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// What the main window keeps between sessions besides its layout: whose session it was and the live
    /// video windows left open. Stored as WindowPositions.json beside UserSettings.json.
    /// </summary>
    public class SavedWinPosition : ISavedWinPosition
    {
        private readonly ILoggerAdapter<SavedWinPosition> logger;
        /// <summary>
        /// The folder may not exist yet; Save creates it.
        /// </summary>
        private readonly string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", "WindowPositions.json");

        public SavedWinPosition(ILoggerAdapter<SavedWinPosition> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Returns this instance, so it is kept out of the JSON: serializing it would make Json.NET
        /// meet a self-referencing loop.
        /// </summary>
        [JsonIgnore]
        public SavedWinPosition SavedPosition => this;

        public string OperatorName { get; set; } = string.Empty;

        public string CompanyName { get; set; } = string.Empty;

        public List<WindowPositionData> CctvCameras { get; set; } = new();

        public void Load()
        {
            try
            {
                if (File.Exists(fileName))
                {
                    // Replace makes the stored camera list take the place of the current one
                    // instead of being appended to it; properties missing from the file keep their
                    // values.
                    JsonConvert.PopulateObject(File.ReadAllText(fileName), this, new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace });
                }
            }
            catch (Exception exc)
            {
                logger.LogError(exc, this.GetFullName());
            }
        }

        public void Save()
        {
            try
            {
                // File.WriteAllText does not create folders, so the directory must exist first.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
                File.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
            catch (Exception exc)
            {
                logger.LogError(exc, this.GetFullName());
            }
        }
    }
}
