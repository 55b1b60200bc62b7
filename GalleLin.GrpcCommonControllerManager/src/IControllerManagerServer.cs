
namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// The controller manager as its server (GalleLin.Services.ControllerManager) and its gRPC client (GalleLin.GrpcControllerManagerClient) serve it: the commands
    /// and versions of IControllerManager plus Start/Stop. (Belongs with the other interfaces in GalleLin.ServerCommon.)
    /// </summary>
    public interface IControllerManagerServer : IControllerManager, IStartStop
    {
    }
}
