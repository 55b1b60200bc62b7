/*
 * Registers the assemblies holding ReportRunner and DownloadFileType as trusted for DevExpress
 * deserialization, then returns the same service collection so the call can be chained in service
 * setup.
 */
using DevExpress.Utils;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// ServiceConfigurationExtention
    /// </summary>
    public static class ServiceConfigurationExtention
    {
        /// <summary>
        /// DevExpressSetTrustAssembly
        /// </summary>
        /// <param name="services">services</param>
        /// <returns>IServiceCollection</returns>
        public static IServiceCollection DevExpressSetTrustAssembly(this IServiceCollection services)
        {
            DeserializationSettings.RegisterTrustedAssembly(typeof(ReportRunner).Assembly);
            DeserializationSettings.RegisterTrustedAssembly(typeof(DownloadFileType).Assembly);
            return services;
        }
    }
}
