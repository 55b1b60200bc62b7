/*
 * Hosts the ControllerManager gRPC service inside the generic host. The constructor builds a
 * Grpc.Core server with TLS credentials loaded from embedded resources and a host and port read
 * from configuration. It binds the service through the error-handling interceptor. The host then
 * calls StartAsync to begin listening and StopAsync to shut the server down. Errors during
 * construction or shutdown are logged rather than rethrown.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcCommon;
using GalleLin.GrpcControllerManager.Services;

namespace GalleLin.UltraControllerManager;

public class GrpcServer : IHostedService
{
    private readonly ILoggerAdapter<GrpcServer> logger;
    private readonly global::Grpc.Core.Server server;

    public GrpcServer(
        ILoggerAdapter<GrpcServer> logger,
        GrpcControllerManager.Services.ControllerManager controllerManager,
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
            // 17001 is the fallback value passed to Converter.ToInt32 when the port setting is
            // absent.
            grpcServer.Ports.Add(new ServerPort(host, Converter.ToInt32(configuration["Ultra:ServicesConfiguration:ServerPort"], 17001), credentials));
            // Intercept wraps the bound service so every incoming call passes through the
            // interceptor first.
            grpcServer.Services.Add(global::GalleLin.Grpc.ControllerManager.ControllerManager.BindService(controllerManager).Intercept(interceptor));
            server = grpcServer;
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetMethodFullName(this, ".ctor"));
        }
    }

    /// <summary>
    /// The certificate and key are read as embedded resources under this class's namespace and
    /// paired for the TLS listener.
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
        // Start binds the ports and serves calls on gRPC's own threads, so an already completed
        // task is returned.
        server.Start();
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation(Helpers.GetMethodFullName(this, "StopAsync") + "(); called");
        try
        {
            // ShutdownAsync stops accepting new calls and waits for pending ones to finish.
            await server.ShutdownAsync();
            logger.LogInformation(Helpers.GetMethodFullName(this, "StopAsync") + "(); Server stopped");
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetMethodFullName(this, "StopAsync"));
        }
    }
}
