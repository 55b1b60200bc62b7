/*
 * Restores a database from a RestoreDataBase object, lists backups as strings, and deletes a
 * backup by file name; Restore and DeleteBackupFile return bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common.DbOperation;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion
{
    public interface IRestoreDatabase
    {
        Task<bool> Restore(RestoreDataBase RestoreData, CancellationToken token = default);
        Task<IEnumerable<string>> BackupsGetList(CancellationToken token = default);
        Task<bool> DeleteBackupFile(string FileName, CancellationToken token = default);
    }
}
