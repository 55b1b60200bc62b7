using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ExTasks.SoltaVo.Interfaces;

namespace GalleLin.ExTasks.SoltaVo;

public static class ServiceConfigurationExtention
{
    public static IServiceCollection AddMgi(this IServiceCollection serviceCollection)
    {
        // The AuthenticationMessageHeader handler is added to the "MgiClient" HttpClient managed by the HttpClientFactory
        serviceCollection.AddHttpClient("MgiClient")
            .ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler
            {
                AllowAutoRedirect = false // Prevent automatic redirects. If one get through nonetheless we don't want to send sensitive data like tokens in the header
            }).AddHttpMessageHandler<AuthenticationMessageHeader>();

        // Transient registrations give each resolve a new instance. The message handler must be
        // registered because the HttpClient pipeline resolves it from the container when the
        // "MgiClient" client is built.
        serviceCollection.AddTransient<IMgiHelper, MgiHelper>()
            .AddTransient<AuthenticationMessageHeader>();

        // The same collection is returned so that further registrations can be chained.
        return serviceCollection;
    }
}
