/*
 * Internal contract for forms that can be told to cancel, through one parameterless call.
 */
namespace GalleLin.Ultra.Interfaces
{
    internal interface ICancelForm
    {
        void Cancel();
    }
}
