/*
 * Registers LanlatoMillenniumNet for dependency injection as transient, so each resolution creates
 * a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using ServerCommon;
using GalleLin.DataProvider;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	internal static class ServiceConfigurationExtention
    {
    	public static void AddCommunicator(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddTransient<LanlatoMillenniumNet>();
        }
    }
}
