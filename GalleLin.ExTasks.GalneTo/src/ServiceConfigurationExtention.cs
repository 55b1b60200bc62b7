/*
 * Registers the GalneTo services on an IServiceCollection and builds the provider from which
 * ExTask resolves its logger and module.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.GalneTo.Interfaces;
using GalleLin.ExTasks.GalneTo.Models;
using GalleLin.ExTasks.GalneTo.Services;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.GalneTo;

public static class ServiceConfigurationExtention
{
    /// <summary>
    /// The reader and settings are transient, while the configuration, file helper and module are
    /// scoped. IExTaskModule is bound to Wildcard.
    /// </summary>
    private static void AddExTask(this IServiceCollection serviceCollection)
    {
        serviceCollection
        .AddTransient<IConfigReader, ConfigReader>()
        .AddTransient<IBuildingSettings, BuildingSettings>()
        .AddScoped<ModuleConfiguration>()
        .AddScoped<IFilesHelper, GalleLin.Common.FilesHelper>()
        .AddScoped<IExTaskModule, Wildcard>()
        ;
    }

    /// <summary>
    /// Calling this twice on one collection adds the registrations twice, and resolution returns
    /// the last registration for each interface.
    /// </summary>
    public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
    {
        serviceCollection.AddExTask();
        return serviceCollection.BuildServiceProvider();
    }
}
