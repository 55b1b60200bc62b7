// Stand-in for Dazinator.Extensions.Http (ConfigureHttpClientFactoryOptions) and
// Dazinator.Extensions.Options (the builder's From): the named HttpClientFactoryOptions are configured
// by the given action with the client's name, when the options of that name are first created.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;

namespace Dazinator.Extensions.Http
{
    public static class HttpClientFactoryOptionsExtensions
    {
        public static Dazinator.Extensions.Options.OptionsConfigureBuilder<HttpClientFactoryOptions> ConfigureHttpClientFactoryOptions(this IServiceCollection services)
        {
            return new Dazinator.Extensions.Options.OptionsConfigureBuilder<HttpClientFactoryOptions>(services);
        }
    }
}

namespace Dazinator.Extensions.Options
{
    public class OptionsConfigureBuilder<TOptions> where TOptions : class
    {
        private readonly IServiceCollection services;

        public OptionsConfigureBuilder(IServiceCollection services)
        {
            this.services = services;
        }

        public IServiceCollection From(Action<IServiceProvider, string, TOptions> configure)
        {
            services.AddSingleton<IConfigureOptions<TOptions>>(sp => new NamedConfigure(sp, configure));
            return services;
        }

        private sealed class NamedConfigure : IConfigureNamedOptions<TOptions>
        {
            private readonly IServiceProvider serviceProvider;
            private readonly Action<IServiceProvider, string, TOptions> configure;

            public NamedConfigure(IServiceProvider serviceProvider, Action<IServiceProvider, string, TOptions> configure)
            {
                this.serviceProvider = serviceProvider;
                this.configure = configure;
            }

            public void Configure(string? name, TOptions options) => configure(serviceProvider, name ?? Microsoft.Extensions.Options.Options.DefaultName, options);

            public void Configure(TOptions options) => Configure(Microsoft.Extensions.Options.Options.DefaultName, options);
        }
    }
}
