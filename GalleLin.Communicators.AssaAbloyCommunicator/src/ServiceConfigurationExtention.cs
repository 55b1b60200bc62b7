using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    internal static class ServiceConfigurationExtention
    {
        /// <summary>
        /// The database facade is transient, so each resolution gets a new instance.
        /// </summary>
        public static void AddCommunicator(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddTransient<AssaAbloyDb>();
        }
    }
}
