/*
 * Registers the routing-manager client side for dependency injection: the AutoMapper profile, both
 * wrapper classes as singletons, and the two named gRPC clients that those wrappers request from
 * GrpcClientFactory.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Grpc.ControllerManager;
using GalleLin.GrpcCommon;
using GalleLin.Grpc.HardwareEventMessageService;
using GalleLin.GrpcCommonRoutingManager;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcRoutingManagerClient.Infrastructure
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraRoutingManagerClient(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            serviceCollection.AddAutoMapper(typeof(RoutingManagerAutomapperProfile));
            serviceCollection.AddSingleton<IHardwareEventMessage, HardwareEventMessageClient>();
            serviceCollection.AddSingleton<IControllerManager, ControllerManager>();


            // Both clients read the same configuration key, so they target one address. Their
            // names "RM_RM_Client" and "CM_RM_Client" must match the strings used in the wrapper
            // constructors. A missing key gives null from the configuration indexer.
            serviceCollection.RegisterGrpcClient<HardwareEventMessageService.HardwareEventMessageServiceClient>(Configuration["Ultra:ServicesConfiguration:RoutingManager"], "RM_RM_Client")
                .RegisterGrpcClient<Grpc.ControllerManager.ControllerManager.ControllerManagerClient>(Configuration["Ultra:ServicesConfiguration:RoutingManager"], "CM_RM_Client");
        }
    }
}
