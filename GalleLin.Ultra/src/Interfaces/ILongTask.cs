/*
 * Exposes a LongTaskHelper; the list fetches above take this as their optional LongTask.
 */
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.Interfaces
{
    public interface ILongTask
    {
        LongTaskHelper LongTask { get; }
    }
}
