/*
 * Forwards database backup and restore requests to a remote gRPC service and returns the service's
 * boolean reply. Each method copies its arguments into a request message, awaits the call and
 * returns the reply's Result. On any failure it logs and rethrows through the shared
 * TryGetException step. A caller therefore gets either the service's answer or an exception, and a
 * transport error never comes back as false.
 */
using AutoMapper;
using Grpc.Net.ClientFactory;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.BackupRestoreDatabase;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;

namespace GalleLin.GrpcSchedulerClient;
public class BackupRestoreDatabaseClient : IBackupRestoreDatabase
{
    private readonly ILoggerAdapter<BackupRestoreDatabaseClient> logger;
    private readonly BackupRestoreDatabase.BackupRestoreDatabaseClient client;

    public BackupRestoreDatabaseClient(ILoggerAdapter<BackupRestoreDatabaseClient> logger, GrpcClientFactory grpcClientFactory)
    {
        this.logger = logger;
        // The generated client is created once per instance from the configuration registered
        // under "SC_backup", and both calls reuse it.
        client = grpcClientFactory.CreateClient<BackupRestoreDatabase.BackupRestoreDatabaseClient>("SC_backup");
    }

    public async Task<bool> BackupDatabase(int CompanyID, bool IncludeCardholderImages, string FileNamePrefix)
    {
        try
        {
            var result = await client.BackupDatabaseAsync(new BackupDatabaseRequest { CompanyID = CompanyID, FileNamePrefix = FileNamePrefix, IncludeCardholderImages = IncludeCardholderImages });
            return result.Result;
        }
        catch (Exception ex)
        {
            // TryGetException may return a different exception, and if so that one is both logged
            // and thrown. If it returns the same instance, the bare throw rethrows ex with its
            // original stack trace.
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(BackupDatabase)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }

    public async Task<bool> RestoreDatabase(int CompanyID, string BackupFile, bool RestoreHistoricalLog)
    {
        try
        {
            var result = await client.RestoreDatabaseAsync(new RestoreDatabaseRequest { CompanyID = CompanyID, BackupFile = BackupFile, RestoreHistoricalLog = RestoreHistoricalLog });
            return result.Result;
        }
        catch (Exception ex)
        {
            var ic = this.TryGetException(ex);
            logger.LogError(ic, Helpers.GetMethodFullName(this, nameof(RestoreDatabase)));
            if (ic == ex)
                throw;
            throw ic;
        }
    }
}
