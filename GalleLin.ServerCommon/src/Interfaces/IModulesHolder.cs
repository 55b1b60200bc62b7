/*
 * Channel that modules use to pass single commands and events onward.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IModulesHolder
    {
        void SendCommand(CommandMessage command);
        void SendEvent(HardwareEventMessage message);
    }
}
