/*
 * Service that can be started and stopped and also exposes an action for timer ticks.
 */
namespace GalleLin.ServerCommon.Interfaces
{
    public interface IService : IStartStop
    {
        void TimerAction();
    }
}
