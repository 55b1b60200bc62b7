using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Tracks long operations for the progress display of the main window; MainWindow must be set
    /// before operations are shown.
    /// </summary>
    public interface ILongTaskMonitorHelper
    {
        /// <summary>
        /// Текущее окно программы.
        /// </summary>
        IMainWindow MainWindow { get; set; }

        /// <summary>
        /// Добавляет новую длительную операцию.
        /// </summary>
        /// <param name="task">
        /// Информация об операции.
        /// </param>
        void StartLongTaskMonitor(LongOperationMonitorItem task);
        
        /// <summary>
        /// Останавливает индикацию всех операций и очищает их.
        /// </summary>
        void StopLongTaskMonitor();
    }
}
