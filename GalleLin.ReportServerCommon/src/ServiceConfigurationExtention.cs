/*
 * Registers the report server's services, its AutoMapper profile and its DevExpress
 * deserialization setup in one call on the host's service collection.
 */
using AutoMapper;
using DevExpress.Utils;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ReportCommon;
using GalleLin.ReportServerCommon.Infrastructure;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.ReportServerCommon.Services;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Services;

namespace GalleLin.ReportServerCommon;

public static class ServiceConfigurationExtention
{
    public static void AddReportServerCommon(this IServiceCollection services)
    {
        // Lifetimes differ: LicenseHelper is one shared instance, ReportRunner is created anew on
        // each resolve, and the other services live per scope.
        services.AddAutoMapper(typeof(AutoMapperProfile))
            .AddScoped<IReports, Reports>()
            .AddSingleton<ILicense, LicenseHelper>()
            .AddScoped<IDeviceMapHelper, DeviceMapHelper>()
            .AddScoped<ISchedulerTaskHelper, SchedulerTaskHelper>()
            .AddScoped<IReportData, ReportData>()
            .AddScoped<IHisLogDataReader, HisLogDataReader>()
            .AddScoped<IHistoricalLogRowNormalizer, HistoricalLogRowNormalizer>()
            .AddTransient<ReportRunner>()
            .DevExpressSetTrustAssembly();

        // Registers the assembly that holds ReportData with DevExpress deserialization settings
        // through a static call outside the container.
        DeserializationSettings.RegisterTrustedAssembly(typeof(ReportData).Assembly);
    }
}
