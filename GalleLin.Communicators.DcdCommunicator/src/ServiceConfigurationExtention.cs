using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// DI registration for the communicator: a fresh DCDMillenniumNet per resolve and one shared
    /// ParkingCard.
    /// </summary>
    public static class ServiceConfigurationExtention
    {
        /// <summary>
        /// Register the communicator client with its dependencies
        /// </summary>
        /// <param name="serviceCollection"></param>
        public static void AddCommunicator(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddTransient<DCDMillenniumNet>();
            serviceCollection.AddSingleton<ParkingCard>();
        }
    }
}
