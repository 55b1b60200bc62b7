using Microsoft.Extensions.DependencyInjection;
using System;
using GalleLin.ExTasks.Dahua.Services;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Dahua
{
    public static class ServiceConfigurationExtention
    {
        private static void AddExTask(this IServiceCollection serviceCollection)
        {
            //singleton if more instances of this task run concurrently
            //else starts new instance every event
            serviceCollection.AddScoped<IExTaskModule, DahuaCameraService>();
        }


        /// <summary>
        /// Each call adds the registration again and builds a new provider. A single resolve of
        /// IExTaskModule gets the last registration.
        /// </summary>
        public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddExTask();

           return serviceCollection.BuildServiceProvider();
        }


    }
}
