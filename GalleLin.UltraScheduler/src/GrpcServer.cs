/*
 * Hosts the gRPC endpoint of the scheduler process and drives a few of its services. The
 * constructor binds ten service implementations to one TLS port, each wrapped in the same
 * error-handling interceptor. Scheduler, user session and notification also go into a separate
 * list, and only that list receives Start, Stop and once-a-second TimerAction calls. The host
 * calls StartAsync, which starts those services, arms the timer and then opens the port, and
 * StopAsync reverses that order. Dispose releases only the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Core;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcCommon;
using GalleLin.GrpcScheduler;
using GalleLin.ServerCommon.Interfaces;

using Interceptor = Grpc.Core.Interceptors.Interceptor;

namespace GalleLin.UltraScheduler;

public class GrpcServer : IHostedService, IDisposable
{
	private readonly ILoggerAdapter<GrpcServer> logger;

	private readonly Scheduler scheduler;
	private readonly UserSession userSession;
	private readonly Updater updater;
	private readonly FenrivexNotification fenrivexNotification;
	private readonly ServiceRestart serviceRestart;
	private readonly LongOperation longOperation;
	private readonly HistoricalLog historicalLog;
	private readonly CardholderImportExport cardholderImportExport;
	private readonly BackupRestoreDatabase backupRestoreDatabase;

	private readonly IConfiguration configuration;

	private readonly Server server;

	/// <summary>
	/// Only these entries get lifecycle and timer calls; the other injected services are reached
	/// only through gRPC.
	/// </summary>
	private readonly List<IService> services;

	public GrpcServer(ILoggerAdapter<GrpcServer> logger, Scheduler scheduler, UserSession userSession, Updater updater, FenrivexNotification fenrivexNotification,
			ServiceRestart serviceRestart, LongOperation longOperation,
			HistoricalLog historicalLog, CardholderImportExport cardholderImportExport,
			BackupRestoreDatabase backupRestoreDatabase,
			DbTools dbTools,
			IConfiguration configuration, ErrorHandlingInterceptor interceptor)
	{
		this.logger = logger;
		this.scheduler = scheduler;
		this.updater = updater;
		this.userSession = userSession;
		this.fenrivexNotification = fenrivexNotification;
		this.serviceRestart = serviceRestart;
		this.configuration = configuration;
		this.longOperation = longOperation;
		this.historicalLog = historicalLog;
		this.backupRestoreDatabase = backupRestoreDatabase;
		this.cardholderImportExport = cardholderImportExport;

		services = new List<IService>();

		// Created with a due time and period of -1, so DoWork cannot fire until StartAsync arms
		// the timer.
		timer = new Timer(DoWork!, null, -1, -1);

		services.Add(scheduler);
		services.Add(userSession);
		services.Add(fenrivexNotification);

		logger.LogInformation($"{Helpers.GetMethodFullName(this, ".ctor")}(); called");

		try
		{
			var sslCredentials = BuildSSLCredentials();

			var host = "localhost";
			// Only the value false, in any casing, opens all interfaces; a missing setting or any
			// other text, such as no, keeps localhost.
			if ((this.configuration[$"Ultra:ServicesConfiguration:ListenOnlyLocalHost"] ?? "true").Equals("false", StringComparison.InvariantCultureIgnoreCase))
				host = "0.0.0.0";

			// The port comes from configuration, with 17_000 passed to Converter.ToInt32 as the
			// fallback, and every binding shares the injected interceptor.
			server = new Server
			{
				Ports =
				{
					new ServerPort(host, Converter.ToInt32(this.configuration["Ultra:ServicesConfiguration:ServerPort"], 17_000),
						sslCredentials)
				},
				Services =
				{
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.Scheduler.Scheduler.BindService(this.scheduler), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.UserSession.UserSession.BindService(this.userSession), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.Updater.Updater.BindService(this.updater), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.FenrivexNotification.FenrivexNotification.BindService(this.fenrivexNotification), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.ServiceRestart.ServiceRestart.BindService(this.serviceRestart),interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.LongOperation.LongOperation.BindService(this.longOperation), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.HistoricalLog.HistoricalLog.BindService(this.historicalLog),interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.CardholderImportExport.CardholderImportExport.BindService(this.cardholderImportExport),interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.BackupRestoreDatabase.BackupRestoreDatabase.BindService(this.backupRestoreDatabase), interceptor),
					global::Grpc.Core.Interceptors.ServerServiceDefinitionExtensions.Intercept(Grpc.DbTools.DbTools.BindService(dbTools), interceptor)
				}
			};
		}
		catch (Exception ex)
		{
			// Construction errors are logged here and not rethrown.
			logger.LogError(ex, Helpers.GetMethodFullName(this, ".ctor"));
		}
	}

	public async Task StartAsync(CancellationToken cancellationToken)
	{
		logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(StartAsync))}(); called");

		try
		{
			foreach (var service in services)
			{
				try
				{
					// Services are awaited in list order; a failure is logged and the next service
					// still starts.
					await service.Start();
				}
				catch (Exception ex)
				{
					logger.LogError(ex, "Start action failed " + service.GetType().ToString());
				}
			}

			// Fires at once and then every second, armed only after each service's Start has been
			// attempted.
			timer?.Change(TimeSpan.Zero, TimeSpan.FromSeconds(1));

			// The port opens last, so incoming calls reach services whose start has already run.
			server.Start();

			logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(StartAsync))}(); Server started.");
		}
		catch (Exception ex)
		{
			logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(StartAsync)));
			// Rethrowing lets the host abort startup when arming the timer or starting the server
			// fails.
			throw;
		}
	}

	/// <summary>
	/// Runs on a thread-pool thread, and System.Threading.Timer does not wait for the previous
	/// tick, so a TimerAction longer than a second can overlap the next one. Each agent's exception
	/// is caught so the remaining agents still run.
	/// </summary>
	private void DoWork(object state)
	{
		foreach (var agent in services)
		{
			try
			{
				agent.TimerAction();
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Timer action failed " + agent.GetType().ToString());
			}
		}
	}

	public async Task StopAsync(CancellationToken cancellationToken)
	{
		logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(StopAsync))}(); called");

		try
		{
			// Shutting the server down first stops new calls before the timer is disarmed and the
			// services are stopped.
			await server.ShutdownAsync();
			timer?.Change(-1, -1);
			foreach (var service in services)
			{
				try
				{
					await service.Stop();
				}
				catch (Exception ex)
				{
					logger.LogError(ex, "Stop action failed " + service.GetType().ToString());
				}
			}

			logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(StopAsync))}(); Server stopped");
		}
		catch (Exception ex)
		{
			// Unlike StartAsync, errors here are logged and swallowed so host shutdown can
			// continue.
			logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(StopAsync)));
		}
	}

	private ServerCredentials BuildSSLCredentials()
	{
		// Certificate and key are read as resources named under this type's namespace and combined
		// into a single server identity.
		var serverCertificate = ResourceHelper.GetResource(typeof(GrpcServer).Namespace!, "cert.server.crt");
		var serverCertificateKey = ResourceHelper.GetResource(typeof(GrpcServer).Namespace!, "cert.server.key");
		var keyCertificatePair = new KeyCertificatePair(serverCertificate, serverCertificateKey);

		return new SslServerCredentials(new[] { keyCertificatePair });
	}
	#region IDisposable Support
	private bool isDisposed;

	private Timer? timer;

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// disposing is false when this is called from the finalizer, so the timer, a managed object,
	/// is left alone then; isDisposed makes repeated calls do nothing.
	/// </summary>
	protected void Dispose(bool disposing)
	{
		if (!isDisposed)
		{
			if (disposing)
			{
				timer?.Change(-1, -1);
				timer?.Dispose();
			}
		}

		isDisposed = true;
	}

	~GrpcServer()
	{
		Dispose(false);
	}
	#endregion
}
