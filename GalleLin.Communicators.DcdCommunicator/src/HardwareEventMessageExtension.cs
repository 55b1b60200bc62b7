/*
 * Forwards hardware events to the running communicator; they are dropped when none is running.
 */
namespace GalleLin.Communicators.DcdCommunicator;

using GalleLin.Common;
using GalleLin.ServerCommon;

internal static class HardwareEventMessageExtension
{
    public static void SendEvent(this HardwareEventMessage em)
    {
        DcdCommunicator.Instance?.SendEvent(em);
    }
}
