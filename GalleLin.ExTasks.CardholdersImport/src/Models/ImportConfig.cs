using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.CardholdersImport.Models
{
    /// <summary>
    /// Auto import settings, one property per CardholderImportConfig entry, with the field maps.
    /// </summary>
    public class ImportConfig
    {
        public string LogFolder { get; set; } = string.Empty;
        public string HotFolder { get; set; } = string.Empty;
        public string CompleteFolder { get; set; } = string.Empty;
        public string ImageFolder { get; set; } = string.Empty;
        public string SignatureFolder { get; set; } = string.Empty;
        public ExportFileFormat FileType { get; set; }
        public string FileMask { get; set; } = "*.*";
        public ImportRules ImportRules { get; set; }
        public bool AllowDelete { get; set; }
        public bool DontReplaceAccessLevel { get; set; }
        public bool ImportNewDropDownEntries { get; set; }
        public bool HeaderIncluded { get; set; } = true;
        public bool AllowLogging { get; set; }
        public string AssignToTenant { get; set; } = string.Empty;
        public bool IsTaskEnabled { get; set; }
        public List<CardholderFieldMap> FieldMaps { get; set; } = new List<CardholderFieldMap>();

        /// <summary>
        /// Waits until the file can be opened for reading and writing (the writer has finished).
        /// </summary>
        public static Task WaitReady(string fileName) => new FilesHelper().WaitReady(fileName);
    }
}
