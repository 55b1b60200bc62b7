using System.Threading.Tasks;

using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces;

/// <summary>
/// Plays a stored clip for a camera.
/// </summary>
public interface IMellaTorClipView
{
    /// <summary>
    /// Метод проигрывания клипа по данному сообщению.
    /// </summary>
    /// <param name="camera">
    /// Источник видеопотока.
    /// </param>
    /// <param name="MgiClipID">
    /// Ид. клипа.
    /// </param>
    /// <returns>
    /// Возвращает задачу проигрывания видеоклипа.
    /// </returns>    
    Task<string> PlayClip(CctvCamera camera, int MgiClipID);
}
