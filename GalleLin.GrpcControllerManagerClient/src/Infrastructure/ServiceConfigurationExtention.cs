/*
 * Registers the Controller Manager gRPC client and its ControllerManager wrapper with dependency
 * injection, taking the service address from configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Grpc.ControllerManager;
using GalleLin.GrpcCommonControllerManager;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.GrpcControllerManagerClient.Infrastructure
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraControllerManagerClient(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            // ControllerManager is a singleton, so its constructor runs once and keeps a single
            // client. AddAutoMapper loads the profiles from ControllerManagerAutomapperProfile's
            // assembly, and the client is registered under the same name the constructor requests.
            GrpcCommon.GrpcClientRgisterHelper.RegisterGrpcClient<GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerClient>(serviceCollection.AddSingleton<IControllerManagerServer, ControllerManager>().AddAutoMapper(typeof(ControllerManagerAutomapperProfile)), Configuration["Ultra:ServicesConfiguration:ControllerManager"], "CM_CM_Client");
        }
    }
}
