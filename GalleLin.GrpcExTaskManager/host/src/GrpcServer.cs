/*
 * Hosts the external-task manager's three gRPC service implementations on one Grpc.Core server as
 * a .NET hosted service. The constructor builds TLS credentials from embedded resources, picks the
 * bind address and port from configuration, and registers every service behind the same
 * error-handling interceptor. The host then calls StartAsync to begin serving and StopAsync to
 * shut the server down, logging any failure instead of rethrowing it.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcCommon;

namespace GalleLin.UltraExTaskManager;

/// <summary>
/// Serves the external-task manager's three gRPC services (task commands, controller-manager calls
/// from the routing manager, hardware events) on one TLS port, as the controller manager's host does.
/// </summary>
public class GrpcServer : IHostedService
{
    private readonly ILoggerAdapter<GrpcServer> logger;
    private readonly global::Grpc.Core.Server server;

    public GrpcServer(
        ILoggerAdapter<GrpcServer> logger,
        GrpcExTaskManager.Services.ExTaskManager exTaskManager,
        GrpcExTaskManager.Services.ControllerManager controllerManager,
        GrpcExTaskManager.Services.HardwareEventMessage hardwareEventMessage,
        IConfiguration configuration,
        ErrorHandlingInterceptor interceptor)
    {
        this.logger = logger;
        logger.LogInformation(Helpers.GetMethodFullName(this, ".ctor") + "(); called");
        try
        {
            var credentials = BuildSSLCredentials();

            var host = "localhost";
            if ((configuration["Ultra:ServicesConfiguration:ListenOnlyLocalHost"] ?? "true").Equals("false", StringComparison.InvariantCultureIgnoreCase))
            {
                host = "0.0.0.0";
            }

            var grpcServer = new global::Grpc.Core.Server();
            // The port comes from ServerPort, with 17003 passed to Converter.ToInt32 alongside it.
            // The TLS credentials apply to this single port shared by all three services.
            grpcServer.Ports.Add(new ServerPort(host, Converter.ToInt32(configuration["Ultra:ServicesConfiguration:ServerPort"], 17003), credentials));
            // Wrapping each binding with Intercept sends every call on every service through the
            // one interceptor instance.
            grpcServer.Services.Add(global::GalleLin.Grpc.ExTaskManagerServer.ExTaskManagerServer.BindService(exTaskManager).Intercept(interceptor));
            grpcServer.Services.Add(global::GalleLin.Grpc.ControllerManager.ControllerManager.BindService(controllerManager).Intercept(interceptor));
            grpcServer.Services.Add(global::GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(hardwareEventMessage).Intercept(interceptor));
            server = grpcServer;
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetMethodFullName(this, ".ctor"));
        }
    }

    /// <summary>
    /// Certificate and key are read as resources under this class's namespace and paired into
    /// server-side TLS credentials.
    /// </summary>
    private ServerCredentials BuildSSLCredentials()
    {
        var cert = ResourceHelper.GetResource(typeof(GrpcServer).Namespace!, "cert.server.crt");
        var key = ResourceHelper.GetResource(typeof(GrpcServer).Namespace!, "cert.server.key");

        var certificatePair = new KeyCertificatePair(cert, key);

        return new SslServerCredentials(new[] { certificatePair });
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation(Helpers.GetMethodFullName(this, "StartAsync") + "(); called");
        server.Start();
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation(Helpers.GetMethodFullName(this, "StopAsync") + "(); called");
        try
        {
            // ShutdownAsync lets in-flight calls finish before the server stops. Errors are logged
            // rather than thrown, so the host's stop sequence carries on.
            await server.ShutdownAsync();
            logger.LogInformation(Helpers.GetMethodFullName(this, "StopAsync") + "(); Server stopped");
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetMethodFullName(this, "StopAsync"));
        }
    }
}
