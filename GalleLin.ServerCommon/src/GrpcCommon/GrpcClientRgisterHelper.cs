using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.GrpcCommon
{
    public static class GrpcClientRgisterHelper
    {
        /// <summary>
        /// Registers a named gRPC client for the service at address (https). The services serve
        /// the self-signed certificate they embed, so the client does not check the chain.
        /// </summary>
        public static IServiceCollection RegisterGrpcClient<TClient>(this IServiceCollection serviceCollection, string address, string name)
            where TClient : class
        {
            serviceCollection
                .AddGrpcClient<TClient>(name, options => options.Address = new Uri(address))
                .ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler
                {
                    SslOptions = { RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => true },
                    EnableMultipleHttp2Connections = true,
                });
            return serviceCollection;
        }
    }
}
