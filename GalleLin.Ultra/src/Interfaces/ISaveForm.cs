/*
 * Internal contract for forms that can be told to save, through one parameterless call.
 */
namespace GalleLin.Ultra.Interfaces
{
    internal interface ISaveForm
    {
        void Save();
    }
}
