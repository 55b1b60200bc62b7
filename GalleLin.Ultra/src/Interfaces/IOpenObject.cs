using System.Threading.Tasks;

using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Asks an implementer to open the object described by an ObjectToOpen request.
    /// </summary>
    public interface IOpenObject
    {
        /// <summary>
        /// Запрос на открытие определенного объекта.
        /// </summary>
        /// <param name="openObject">
        /// Запрос на открытие объекта.
        /// </param>
        Task OpenObject(ObjectToOpen openObject);
    }
}
