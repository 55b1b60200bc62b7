using GalleLin.ExTasks.CardholdersImport.Models;

namespace GalleLin.ExTasks.CardholdersImport.Interfaces
{
    public interface IConfigReader
    {
        /// <summary>
        /// Reads the auto import settings (AutoImportConfig) and field maps of the customer database.
        /// </summary>
        Task<ImportConfig> ReadConfig(string DatabaseName, CancellationToken ct);
    }
}
