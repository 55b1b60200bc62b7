/*
 * Exposes a time value as a count of ticks held in a long.
 */
namespace GalleLin.ServerCommon.Interfaces
{
    public interface ITimeTicks
    {
        long TimeTicks { get; }

    }
}
