/*
 * Exposes one read-only UIInterface value; ITreeForm.ShowHideButtons takes an instance of this
 * interface.
 */
using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    public interface IUIType
    {
        UIInterface UIType { get; }
    }
}
