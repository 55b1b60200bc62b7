/*
 * Registers MLOMillenniumNet as transient with the dependency-injection container, so each
 * resolution creates a new instance.
 */
using Microsoft.Extensions.DependencyInjection;

using GalleLin.Communicators.MobileLockOneCommunicator;

namespace GalleLin.Communicators
{
    internal static class ServiceConfigurationExtention
    {
        public static void AddCommunicator(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddTransient<MLOMillenniumNet>();
        }
    }
}
