// Stand-in for CoreWCF's hosting entry points (package CoreWCF.Primitives): AddServiceModelServices,
// AddServiceModelMetadata, UseServiceModel and IServiceBuilder. Each endpoint added is served by SoapCore
// (package SoapCore) at the endpoint's path, with the service object taken from the container; the
// metadata flags are SoapCore's own (WSDL on GET).
using System.ServiceModel;
using CoreWCF.Description;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SoapCore;

namespace CoreWCF.Configuration
{
    public interface IServiceBuilder
    {
        IServiceBuilder AddService<TService>() where TService : class;

        IServiceBuilder AddServiceEndpoint<TService, TContract>(WSHttpBinding binding, string address) where TService : class;
    }

    public static class ServiceModelExtensions
    {
        public static IServiceCollection AddServiceModelServices(this IServiceCollection services)
        {
            return services.AddSoapCore();
        }

        public static IServiceCollection AddServiceModelMetadata(this IServiceCollection services)
        {
            return services.AddSingleton<ServiceMetadataBehavior>();
        }

        public static IApplicationBuilder UseServiceModel(this IApplicationBuilder app, Action<IServiceBuilder> configureServices)
        {
            configureServices(new ServiceBuilder(app));
            return app;
        }

        private sealed class ServiceBuilder : IServiceBuilder
        {
            private readonly IApplicationBuilder _app;

            public ServiceBuilder(IApplicationBuilder app)
            {
                _app = app;
            }

            public IServiceBuilder AddService<TService>() where TService : class
            {
                return this;
            }

            public IServiceBuilder AddServiceEndpoint<TService, TContract>(WSHttpBinding binding, string address) where TService : class
            {
                // An absolute address is served at its path; a relative one is the path itself.
                var path = Uri.TryCreate(address, UriKind.Absolute, out var uri) ? uri.AbsolutePath : "/" + address.TrimStart('/');
                var xmlSerializer = typeof(TContract).GetCustomAttributes(typeof(XmlSerializerFormatAttribute), true).Length > 0
                    || typeof(TContract).GetMethods().Any(m => m.GetCustomAttributes(typeof(XmlSerializerFormatAttribute), true).Length > 0);
                _app.UseSoapEndpoint(typeof(TService), options =>
                {
                    options.Path = path;
                    options.EncoderOptions = new[]
                    {
                        new SoapEncoderOptions { MessageVersion = binding.MessageVersion, ReaderQuotas = binding.ReaderQuotas }
                    };
                    options.SoapSerializer = xmlSerializer ? SoapSerializer.XmlSerializer : SoapSerializer.DataContractSerializer;
                });
                return this;
            }
        }
    }
}
