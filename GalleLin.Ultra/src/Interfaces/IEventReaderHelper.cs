using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using System.Windows;

using GalleLin.ClientCommon.WebServiceModels.EventMonitor;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс работы с постоянным потоком сообщений с сервера.
    /// </summary>
    public interface IEventReaderHelper
    {
        /// <summary>
        /// Событие - пришло новое сообщение с сервера.
        /// </summary>
        event EventHandler EventReceived;

        /// <summary>
        /// Событие подключения к серверу.
        /// </summary>
        void ClientConnected();

        /// <summary>
        /// Событие отключения от сервера.
        /// </summary>
        void ClientDisconnected();

        /// <summary>
        /// Коллекция приходящих событий с сервера.
        /// </summary>
        ObservableCollection<EventMessage> Events { get; }

        /// <summary>
        /// Коллекция приходящих тревог с сервера.
        /// </summary>
        ObservableCollection<AlarmMessage> Alarms { get; }

        /// <summary>
        /// Запускает процесс получения сообщений с сервера.
        /// </summary>
        void StartLoad();

        /// <summary>
        /// Останавливает процесс получения сообщений с сервера.
        /// </summary>
        void StopLoad();


        /// <summary>
        /// Выполняет операции доступа к серверу.
        /// </summary>
        void LoadEvents_Enabled();

        /// <summary>
        /// Метод очистки коллекции сообщений событий.
        /// </summary>
        void ClearEvents();

        /// <summary>
        /// Метод выполняется при получении нового сообщения с сервера.
        /// </summary>
        /// <returns>
        /// Возвращает задачу обработки нового сообщения.
        /// </returns>
        Task NewEventMessage();

        /// <summary>
        /// Метод выполняет загрузку и показ доп. информации о тревоге.
        /// Используется для показа тревог в WPF-Grid.
        /// </summary>
        /// <param name="AcknowldgeVisible">
        /// Значение видимости кнопок тревоги.
        /// </param>
        /// <param name="alarm">
        /// Объект тревоги.
        /// </param>
        /// <param name="createNewWindow">
        /// Создавать новое окно тревоги или нет.
        /// </param>
        /// <returns>
        /// Возвращает задачу дополнения информации о тревоге.
        /// </returns>
        Task ShowAlarmInfo(Visibility AcknowldgeVisible, AlarmMessage alarm, bool createNewWindow = false);

        /// <summary>
        /// Receives the row object that was double-clicked, not the grid's event arguments, so it
        /// can also be called without a mouse event.
        /// </summary>
        void EventLogGrid_MouseDoubleClick(object DataObject);

        /// <summary>
        /// Метод очищает коллекцию сбросших тревог и их количество.
        /// </summary>
        /// <returns>
        /// Возвращает задачу очистки.
        /// </returns>
        Task ClearResolvedAlarms();

        /// <summary>
        /// Метод очищает/сбрасывает тревогу по ID-идентификатору тревоги.
        /// </summary>
        /// <param name="AlarmID">
        /// Ид. тревоги
        /// </param>
        /// <returns>
        /// Возвращает задачу очистки.
        /// </returns>
        Task ClearAlarm(int AlarmID);

        /// <summary>
        /// Метод отключает звук срабатывания тревоги.
        /// </summary>
        /// <param name="sender">
        /// Объект-источник.
        /// </param>
        /// <param name="e">
        /// Аргументы вызова метода.
        /// </param>
        void DisableAlarmSound(object sender, System.Windows.Input.ExecutedRoutedEventArgs e);

        /// <summary>
        /// Метод показа информации об видео истории.
        /// </summary>
        /// <param name="AlarmID">
        /// Ид. тревоги.
        /// </param>
        /// <param name="CameraID">
        /// Ид. камеры.
        /// </param>
        /// <param name="AlarmTime">
        /// Время события/тревоги.
        /// </param>
        /// <param name="MgiClipID">
        /// Ид. CCTV-видео клипа.
        /// </param>
        /// <returns>
        /// Возвращает задачу показа видеоистории.
        /// </returns>
        Task ShowHistoricalVideo(int AlarmID, int CameraID, DateTime? AlarmTime, int MgiClipID);

        /// <summary>
        /// Свойство доступа к интерфейсу проверки изображения тревоги.
        /// </summary>
        IImageVerification ImageVerification { get; }

        /// <summary>
        /// Максимально допустимое кол-во событий/тревог на видимых вкладках.
        /// </summary>
        int MaxVisibleEventsCount { get; set; }

        /// <summary>
        /// Метод проверки и удаления сообщений (событий/тревог), которые привышают указанное число MaxVisibleEventsCount.
        /// </summary>
        void ReduceEvents();
    }
}
