
namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// The controller manager as its server (010) and its gRPC client (029) serve it: the commands
    /// and versions of IControllerManager plus Start/Stop. (Belongs with the other interfaces in 049.)
    /// </summary>
    public interface IControllerManagerServer : IControllerManager, IStartStop
    {
    }
}
