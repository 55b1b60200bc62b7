/*
 * Registers the ExTask manager proxy as a singleton, its AutoMapper profile, and the three named
 * gRPC clients that it and HardwareEventMessageClient look up. All three clients share one address
 * read from the Ultra:ServicesConfiguration:ExTaskManager configuration key.
 */
using GalleLin.Grpc.ControllerManager;
using GalleLin.Grpc.ExTaskManagerServer;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.GrpcCommonExTaskManager;
using GalleLin.ServerCommon.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.GrpcCommon;

namespace GalleLin.GrpcExTaskManagerClient.Infrastructure
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraExTaskManagerClient(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            serviceCollection.AddSingleton<IExTaskManagerServer, ExTaskManager>();
            serviceCollection.AddAutoMapper(typeof(ExTaskManagerAutomapperProfile));

            // The last argument is the client name, which must match the string passed to
            // CreateClient. The names differ in capitalisation (CM_ExTask_Client against
            // EM_Extask_Client), so copy them exactly.
            GrpcClientRgisterHelper.RegisterGrpcClient<ControllerManager.ControllerManagerClient>(serviceCollection, Configuration["Ultra:ServicesConfiguration:ExTaskManager"], "CM_ExTask_Client");
            GrpcClientRgisterHelper.RegisterGrpcClient<ExTaskManagerServer.ExTaskManagerServerClient>(serviceCollection, Configuration["Ultra:ServicesConfiguration:ExTaskManager"], "EM_Extask_Client");
            GrpcClientRgisterHelper.RegisterGrpcClient<HardwareEventMessageService.HardwareEventMessageServiceClient>(serviceCollection, Configuration["Ultra:ServicesConfiguration:ExTaskManager"], "RM_Extask_Client");
        }
    }
}
