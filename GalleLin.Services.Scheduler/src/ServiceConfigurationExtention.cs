/*
 * Registers the scheduler service's dependencies into a dependency-injection container through one
 * extension method, AddUltraScheduler, which the host calls once during startup with its
 * configuration. Lifetimes vary: singleton, transient, and a database context whose lifetime
 * depends on the configured SQL server type. Configuration is also read for the gRPC client
 * address. Helper extensions add report-server, cardholder-import and routing-manager
 * registrations alongside the ones listed here.
 */
using System;
using System.Net.Http;
using System.Net.Mail;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.GrpcCommon;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.ReportServerCommon;
using GalleLin.Services.Scheduler.CardholdersImportExport;
using GalleLin.Services.Scheduler.DbTools;
using GalleLin.Services.Scheduler.Interfaces;
using GalleLin.Services.Scheduler.Schedules;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Interfaces.DbTools;
using GalleLin.ServerCommon.Services;
using GalleLin.ServerCommon.Services.CardholdersImport;
using FENRIVEXCommon;
using ILicneseViolationSender = GalleLin.Services.Scheduler.Interfaces.ILicneseViolationSender;
using PublicConst = GalleLin.Common.PublicConst;

namespace GalleLin.Services.Scheduler
{
    public static class ServiceConfigurationExtention
    {
        /// <summary>
        /// Public so consumers can resolve the named HttpClient from IHttpClientFactory with the
        /// same string that configures it here.
        /// </summary>
        public const string FenrivexHttpClientName = "FenrivexHttpClient";

        public static void AddUltraScheduler(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            // Registers the report-server services first. If a later registration reuses a service
            // type, the container resolves the last one added when a single instance is requested.
            serviceCollection.AddReportServerCommon();
            serviceCollection.AddSingleton<ILocalUserSession, UserSessionHolder>();
            serviceCollection.AddSingleton<ILongOperation, LongOperationHolder>();
            serviceCollection.AddSingleton<ILicense, LicenseHelper>();
            serviceCollection.AddSingleton<IEventSender, EventSender>();
            serviceCollection.AddSingleton<IFilesHelper, FilesHelper>();
            serviceCollection.AddSingleton<ILicenseViolationTaskSender, LicenseViolationTaskSender>();
            serviceCollection.AddTransient<IHistoricalLog, HistoricalLog>();            

            // Configuration["Ultra:ServerType"] set to "MsSqlServer" selects the scoped context. A
            // value converting to any other SqlServerType member takes the transient branch.
            if (Converter.ToEnum<SqlServerType>(Configuration["Ultra:ServerType"]) == SqlServerType.MsSqlServer)
            {
                // Scoped: every resolution within one DI scope shares a single context instance.
                serviceCollection.AddScopedDbContext(Configuration, PublicConst.Services[Common.Services.Scheduler].DisplayName);
            }
            else
            {
                // Transient: every resolution creates its own context, so two services in the same
                // scope do not share one.
                serviceCollection.AddTransientDbContext(Configuration, PublicConst.Services[Common.Services.Scheduler].DisplayName);
            }

            // As a singleton, every service that resolves IBackgroundTaskQueue receives the same
            // queue instance.
            serviceCollection.AddSingleton<IBackgroundTaskQueue, BackgroundTaskQueue>();
            serviceCollection.AddTransient<IGetHistoricalLogBackground, GetHistoricalLogBackground>();
            serviceCollection.AddTransient<IBackupRestoreDatabase, BackupRestoreDbHolder>();
            // The nested background interface and class are registered separately from the
            // IBackupRestoreDatabase holder on the previous line.
            serviceCollection.AddTransient<BackupRestoreDbHolder.IBackupRestoreDbBackground, BackupRestoreDbHolder.BackupRestoreDbBackground>();
            serviceCollection.AddTransient<ISqlServerUpdater, SqlServerUpdater>();
            serviceCollection.AddTransient<IServiceRestart, ServiceRestart>();
            serviceCollection.AddSingleton<ISchedulerTaskHelper, SchedulerTaskHelper>();
            serviceCollection.AddSingleton<ISchedulerHelper, SchedulerHelper>();
            // The singleton SchedulerHolder lives for the container's lifetime. Any transient it
            // takes in its constructor is held for that same lifetime.
            serviceCollection.AddSingleton<ISchedule, SchedulerHolder>();
            serviceCollection.AddTransient<ICardholderExportBackgroundTask, CardholderExport>();
            serviceCollection.AddTransient<ICardholderImportBackgroundTask, CardholderImport>();
            serviceCollection.AddTransient<ICardholderImportExport, CardholderImportExportHolder>();
            serviceCollection.AddTransient<ICardholdersDeleteBackgroundTask, CardholdersDelete>();
            serviceCollection.AddTransient<IDeleteInActiveCards, DeleteInActiveCards>();
            serviceCollection.AddSingleton<IFenrivexNotification, FENRIVEXClientHolder>();            
            serviceCollection.AddSingleton<IUpdater, Updater>();
            serviceCollection.AddSingleton<IUMCClientFactory, FENRIVEXClientFactory>();
            serviceCollection.AddTransient<ISchedulerTimeZoneUpdater, SchedulerTimeZoneUpdater>();

            // Named client; consumers must request it by FenrivexHttpClientName, so renaming the
            // constant changes which client configuration they receive.
            serviceCollection.AddHttpClient(FenrivexHttpClientName)
                .ConfigurePrimaryHttpMessageHandler(() =>
                {
                    // IHttpClientFactory calls this factory whenever it builds a new handler for
                    // the named client, so each handler starts with default HttpClientHandler
                    // settings.
                    return new HttpClientHandler();
                });
            serviceCollection.AddSingleton<IHttpAuthentication, HttpAuthenticationEmpty>();
            serviceCollection.AddTransient<IHttpClient, HttpClientHelper>();
            
            
            
            // Adds the cardholder-import interface registrations defined in RegisterInterfaces to
            // this same collection.
            RegisterInterfaces.CardholderImportRegisterInterfaces(serviceCollection);

            // Routing Manager
            serviceCollection.AddUltraRoutingManagerClient(Configuration);

            // The alias at the top makes this the Scheduler.Interfaces version of
            // ILicneseViolationSender. It is distinct from the ILicenseViolationTaskSender
            // singleton registered earlier.
            serviceCollection.AddTransient<ILicneseViolationSender, LicneseViolationSender>();

            serviceCollection.AddTransient<IEmailSender, EmailSender>();
            serviceCollection.AddSingleton<IConcurentExecutor, ConcurentExecutor>();
            serviceCollection.AddTransient<IWebConsole, WebConsole>();

            // The gRPC client is registered under the name "FENRIVEXClient" at Ultra:FENRIVEX:Grpc, the
            // fixed address when that is not set.
            serviceCollection.RegisterGrpcClient<FENRIVEX.FENRIVEX.FENRIVEXClient>(Configuration["Ultra:FENRIVEX:Grpc"] ?? "https://fenrivex.example:18001", "FENRIVEXClient");

            // Registered by concrete type only, so consumers must depend on FENRIVEXActions itself
            // rather than an interface.
            serviceCollection.AddSingleton<FENRIVEXActions>();
        }
    }
}
