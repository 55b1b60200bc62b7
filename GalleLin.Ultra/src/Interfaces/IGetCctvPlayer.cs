/*
 * Returns a CCTV player control for a camera and a clip ID.
 */
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces
{
    public interface IGetCctvPlayer
    {
        CctvPlayerBase GetCctvPlayer(CctvCamera camera, int MgiClipID);
    }
}
