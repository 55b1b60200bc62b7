/*
 * Requests a database backup described by a BackupDataBase object and returns a bool.
 */
using System.Threading.Tasks;
using GalleLin.Common.DbOperation;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion
{
    public interface IDatabaseBackup
    {
        Task<bool> Backup(BackupDataBase BackupData, CancellationToken token = default);
    }
}
