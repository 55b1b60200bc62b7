using System.Threading.Tasks;

using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Сервис обеспечения доступа к текущему уровню безопасности.
    /// </summary>
    public interface ICurrentThreatLevelSettings
    {
        /// <summary>
        /// Запуск сервиса.
        /// </summary>
        /// <param name="mainWindow">
        /// Окно программы.
        /// </param>
        void Start(IMainWindow mainWindow);

        /// <summary>
        /// Останов сервиса.
        /// </summary>
        void Stop();

        /// <summary>
        /// Установить уровень безопасности.
        /// </summary>
        /// <param name="level">
        /// Значение устанавливаемого уровня безопасности.
        /// </param>
        /// <returns>
        /// Возвращает задачу операции установки текущего уровня безопасности.
        /// </returns>
        Task SetCurrent(ThreatLevel level);
    }
}
