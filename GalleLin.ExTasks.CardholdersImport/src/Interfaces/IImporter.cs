using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.CardholdersImport.Interfaces
{
    public interface IImporter
    {
        /// <summary>
        /// Reads the import settings for the customer; runs before the queued files are imported.
        /// </summary>
        Task ConfigureImport(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder, CancellationToken token);
        /// <summary>
        /// Imports one cardholder file from the hot folder.
        /// </summary>
        Task ImportCardholdersAsync(string fileName, CancellationToken token);
    }
}
