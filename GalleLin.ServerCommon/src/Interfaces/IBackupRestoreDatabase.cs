/*
 * Contract for backing up and restoring a company's database, with options for cardholder images,
 * a file name prefix and the historical log.
 */
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IBackupRestoreDatabase
    {
        Task<bool> BackupDatabase(int CompanyID, 
            bool IncludeCardholderImages, string FileNamePrefix);
        Task<bool> RestoreDatabase(int CompanyID, string BackupFile, bool RestoreHistoricalLog);
    }
}
