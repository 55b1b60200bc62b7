/*
 * Lets a command object produce the RequestPacket that is sent.
 */
namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    interface IPacket
    {
        RequestPacket GetRequestPacket();
    }
}
