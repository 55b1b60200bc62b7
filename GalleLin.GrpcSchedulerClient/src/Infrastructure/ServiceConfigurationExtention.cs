/*
 * Registers the scheduler-side gRPC clients and their wrapper classes with dependency injection.
 * Each generated client is registered under a name such as SC_session, and all of them point at
 * the one address read from Ultra:ServicesConfiguration:Scheduler. Each wrapper later fetches its
 * client by that name in its constructor. Wrappers are registered as transient, and AutoMapper
 * profiles are added for the wrappers that convert between protobuf messages and domain models.
 */
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonScheduler;
using GalleLin.Grpc.UserSession;
using GalleLin.Grpc.Updater;
using GalleLin.Grpc.FenrivexNotification;
using GalleLin.Grpc.ServiceRestart;
using GalleLin.Grpc.Scheduler;
using GalleLin.Grpc.LongOperation;
using GalleLin.Grpc.HistoricalLog;
using GalleLin.Grpc.CardholderImportExport;
using GalleLin.Grpc.BackupRestoreDatabase;
using GalleLin.Grpc.DbTools;
using GalleLin.ServerCommon.Interfaces.DbTools;

namespace GalleLin.GrpcSchedulerClient.Infrastructure
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraSchedulerClient(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            // keys SC_*
            serviceCollection
                .RegisterGrpcClient<DbTools.DbToolsClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_dbToolsClient")
				.RegisterGrpcClient<UserSession.UserSessionClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_session")
                .RegisterGrpcClient<Updater.UpdaterClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_updater")
                .RegisterGrpcClient<FenrivexNotification.FenrivexNotificationClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_FENRIVEX")
                .RegisterGrpcClient<ServiceRestart.ServiceRestartClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_restartsvc")
                .RegisterGrpcClient<Scheduler.SchedulerClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_ScClient")
                .RegisterGrpcClient<LongOperation.LongOperationClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_longop")
                .RegisterGrpcClient<HistoricalLog.HistoricalLogClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_hislog")
                .RegisterGrpcClient<CardholderImportExport.CardholderImportExportClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_impexp")
                .RegisterGrpcClient<BackupRestoreDatabase.BackupRestoreDatabaseClient>(Configuration["Ultra:ServicesConfiguration:Scheduler"], "SC_backup")
                ;
            // Transient means every resolution builds a new wrapper, which asks the factory for a
            // client again in its constructor.
            serviceCollection.AddTransient<IDeleteInActiveCards, DbToolsClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IUserSession, UserSessionClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IUpdater, UpdaterClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IFenrivexNotification, FenrivexNotificationClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IServiceRestart, ServiceRestartClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.ISchedule, ScheduleClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.ILongOperation, LongOperationClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IHistoricalLog, HistoricalLogClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.ICardholderImportExport, CardholderImportExportClient>();
            serviceCollection.AddTransient<ServerCommon.Interfaces.IBackupRestoreDatabase, BackupRestoreDatabaseClient>();
            // AddAutoMapper scans the assembly holding SchedulerAutomapperProfile for profiles and
            // registers IMapper, which UserSessionClient needs for its conversions.
            serviceCollection.AddAutoMapper(typeof(SchedulerAutomapperProfile));
        }
    }
}
