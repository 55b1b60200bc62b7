/*
 * Single parameterless callback for a change in the event grid's additional-info visibility.
 */
namespace GalleLin.Ultra.Interfaces
{
    public interface IEventGridAdditionalInfoVisibleChanged
    {
        void EventGridAdditionalInfoVisibleChanged();
    }
}
