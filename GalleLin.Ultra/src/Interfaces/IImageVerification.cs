using System.Collections.ObjectModel;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels.EventMonitor;

using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Image verification data for incoming event messages; ImageVerificationSource is the
    /// collection views bind to.
    /// </summary>
    public interface IImageVerification
    {
        /// <summary>
        /// Элементы источника данных сообщений.
        /// </summary>
        ObservableCollection<ImageVerificationData> ImageVerificationSource { get; }

        /// <summary>
        /// Метод добавляет/загружает новые сообщения источника данных.
        /// </summary>
        /// <param name="eventMessage">
        /// Источник передачи данных.
        /// </param>
        /// <returns>
        /// Возвращает задачу операции.
        /// </returns>
        Task ImageVerificationCheck(EventMessage eventMessage);
        
        /// <summary>
        /// Метод остановки работы приема-передачи данных.
        /// </summary>
        void ImageVerificationDisabledCommand(object sender, System.Windows.Input.ExecutedRoutedEventArgs e);

        /// <summary>
        /// Метод закрытия сообщений по определенному критерию.
        /// </summary>
        /// <param name="data">
        /// Исходная коллекция сообщений.
        /// </param>
        void ImageVerificationClose(ImageVerificationData data);
    }
}
