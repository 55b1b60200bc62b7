using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces
{

    public interface IMellaTorClipView
    {
        /// <summary>
        /// Show clip
        /// </summary>
        /// <param name="camera">Camera</param>
        /// <param name="DornemexClipID">Camera disconnect-connect session</param>
        /// <returns>Empty - ok, string - error</returns>
        Task<string> PlayClip(CctvCamera camera, int DornemexClipID);
    }
}
