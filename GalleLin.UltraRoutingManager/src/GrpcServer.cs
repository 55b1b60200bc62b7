/*
 * Hosts a gRPC server over TLS that exposes two services: hardware events go to EventProcessor and
 * controller commands go to CommandProcessor, each through the shared ErrorHandlingInterceptor.
 * The constructor reads the listen address and port from configuration and builds the server. The
 * hosting runtime then calls StartAsync and, on shutdown, StopAsync.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Grpc.ControllerManager;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.GrpcCommon;
using GalleLin.GrpcRoutingManager;

namespace GalleLin.UltraRoutingManager
{
	public class GrpcServer : IHostedService
	{
		private readonly ILoggerAdapter<GrpcServer> logger;
		private readonly EventProcessor eventProcessor;
		private readonly CommandProcessor commandProcessor;
		private readonly Server server;

		public GrpcServer(ILoggerAdapter<GrpcServer> logger,
			EventProcessor eventProcessor,
			CommandProcessor commandProcessor,
			IConfiguration configuration,
			ErrorHandlingInterceptor interceptor)
		{
			this.logger = logger;
			this.eventProcessor = eventProcessor;
			this.commandProcessor = commandProcessor;

			logger.LogInformation($"{Helpers.GetMethodFullName(this)}(); called");

			try
			{
				// The certificate and key are loaded before the server is built, and
				// SslServerCredentials is attached to the one port, so clients must connect over
				// TLS.
				var serverCredentials = BuildSSLCredentials();

				var listenAddress = "localhost";
				// A missing setting counts as "true". Only an explicit "false", in any letter
				// case, widens the bind from localhost to 0.0.0.0.
				if ((configuration["Ultra:ServicesConfiguration:ListenOnlyLocalHost"] ?? "true").Equals("false", StringComparison.InvariantCultureIgnoreCase))
				{
					listenAddress = "0.0.0.0";
				}
				// The port comes from Ultra:ServicesConfiguration:ServerPort, and 17001 is passed
				// to Converter.ToInt32 as the fallback.
				server = new Server
				{
					Ports = { new ServerPort(listenAddress, Converter.ToInt32(configuration["Ultra:ServicesConfiguration:ServerPort"], 17001), serverCredentials) },
					Services =
					{
						ServerServiceDefinitionExtensions.Intercept(HardwareEventMessageService.BindService(eventProcessor), interceptor),
						ServerServiceDefinitionExtensions.Intercept(ControllerManager.BindService(commandProcessor), interceptor),
					}
				};
			}
			catch (Exception ex)
			{
				logger.LogError(ex, Helpers.GetMethodFullName(this));
			}
		}

		public Task StartAsync(CancellationToken cancellationToken)
		{
			logger.LogInformation($"{Helpers.GetMethodFullName(this)}(); called");
			server.Start();
			return Task.CompletedTask;
		}

		public async Task StopAsync(CancellationToken cancellationToken)
		{
			logger.LogInformation($"{Helpers.GetMethodFullName(this)}(); called");
			try
			{
				// The server is shut down before the processors are stopped. gRPC ShutdownAsync
				// stops new calls and waits for the ones in flight, so no call reaches a processor
				// after it has stopped.
				await server.ShutdownAsync();
				commandProcessor.Stop();
				eventProcessor.Stop();
				logger.LogInformation($"{Helpers.GetMethodFullName(this)}(); Server stopped");
			}
			catch (Exception ex)
			{
				logger.LogError(ex, Helpers.GetMethodFullName(this));
			}
		}

		private ServerCredentials BuildSSLCredentials()
		{
			// Both the certificate chain and the private key come from ResourceHelper.GetResource,
			// looked up under this class's namespace.
			var certificateChainPath = ResourceHelper.GetResource(typeof(GrpcServer).Namespace, "cert.server.crt");
			var privateKeyPath = ResourceHelper.GetResource(typeof(GrpcServer).Namespace, "cert.server.key");
			var keyCertPair = new KeyCertificatePair(certificateChainPath, privateKeyPath);
			return new SslServerCredentials(new List<KeyCertificatePair> { keyCertPair });
		}
	}
}
