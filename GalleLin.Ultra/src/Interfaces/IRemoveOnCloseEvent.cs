/*
 * Single parameterless callback; what it detaches is left to each implementer.
 */
namespace GalleLin.Ultra.Interfaces
{
    public interface IRemoveOnCloseEvent
    {
        void RemoveOnCloseEvent();
    }
}
