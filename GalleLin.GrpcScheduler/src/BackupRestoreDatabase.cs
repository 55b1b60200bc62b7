/*
 * Exposes database backup and restore as gRPC calls. Each handler logs the request as JSON,
 * resolves IBackupRestoreDatabase from the service provider for that call, passes on the request
 * fields, and wraps the boolean outcome in a BooleanResponse. Exceptions are logged with the
 * method name and rethrown, so the gRPC runtime reports the call as failed.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.BackupRestoreDatabase;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcScheduler;

public class BackupRestoreDatabase(ILoggerAdapter<BackupRestoreDatabase> logger, IServiceProvider serviceProvider)
    : Grpc.BackupRestoreDatabase.BackupRestoreDatabase.BackupRestoreDatabaseBase
{
    private readonly ILoggerAdapter<BackupRestoreDatabase> logger = logger;
    private readonly IServiceProvider serviceProvider = serviceProvider;

    public override async Task<BooleanResponse> BackupDatabase(BackupDatabaseRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            // The implementation is resolved on each call, not injected, so its lifetime follows
            // its registration in the provider. The boolean it returns is passed through
            // unchanged.
            var result = await serviceProvider.GetService<IBackupRestoreDatabase>().BackupDatabase(request.CompanyID, request.IncludeCardholderImages, request.FileNamePrefix);
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetMethodFullName(this));
            // A bare throw keeps the original stack trace, and the error is logged before it
            // leaves the service.
            throw;
        }
    }
    public override async Task<BooleanResponse> RestoreDatabase(RestoreDatabaseRequest request, global::Grpc.Core.ServerCallContext context)
    {
        logger.LogInformation($"{Helpers.GetMethodFullName(this)}({request.ToJson()}); called");
        try
        {
            var result = await serviceProvider.GetService<IBackupRestoreDatabase>().RestoreDatabase(request.CompanyID, request.BackupFile, request.RestoreHistoricalLog);
            return new BooleanResponse { Result = result };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetMethodFullName(this));
            throw;
        }
    }
}
