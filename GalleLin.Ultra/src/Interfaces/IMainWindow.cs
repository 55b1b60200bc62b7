using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;

using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс необходимого доступа к свойствам/возможностям главного окна программы.
    /// </summary>
    public interface IMainWindow
    {
        /// <summary>
        /// Доступ к элементу ленты/меню контрола.
        /// </summary>
        RibbonControl RibbonControl { get; }

        /// <summary>
        /// Доступ к объекту-гостю RibbonHelper - работа с главным меню программы.
        /// </summary>
        IRibbonHelper RibbonHelper { get; }

        /// <summary>
        /// Свойство доступа к коллекции ID-кодов выполняющейся команды ленты, на основе которых будет выполняться открытие нужной страницы справки.
        /// </summary>
        Dictionary<ICommand, string> HelpTopicIdHelper { get; set; }
        
        /// <summary>
        /// Группа событий в ленте контрола с пунктом "Следить и отображать".
        /// </summary>
        RibbonPageGroup EventsRibbonGroup { get; set; }
        /// <summary>
        /// Группа тревог в ленте контрола с пунктом "Следить и отображать".
        /// </summary>
        RibbonPageGroup AlarmsRibbonGroup { get; set; }
        /// <summary>
        /// Пункт ленты контрола с пунктом "Следить и отображать".
        /// </summary>
        BarCheckItem EventViewButton { get; set; }
        /// <summary>
        /// Пункт "Разделить/Объединить тревоги" - группа общих тревог.
        /// </summary>
        BarCheckItem AlarmViewButton { get; set; }
        /// <summary>
        /// Пункт порционного вывода тревог в контрол с пунктом "Следить и отображать".
        /// </summary>
        BarCheckItem AlarmsSplitViewButton { get; set; }
        /// <summary>
        /// Кнопка пункта верхнего меню, которая включает/отключает доступ к серверу событий.
        /// </summary>
        BarCheckItem EnableDisableReceiveEventsButton { get; set; }
        
        /// <summary>
        /// Текущее окно программы.
        /// </summary>
        Window Window { get; }

        /// <summary>
        /// Элемент проигрывания звуков.
        /// </summary>
        MediaElement SoundElement { get; }

        /// <summary>
        /// Метод отображения видео.
        /// </summary>
        /// <param name="AlarmID">
        /// Ид. тревоги.
        /// </param>
        /// <param name="CameraID">
        /// Ид. камеры.
        /// </param>
        /// <param name="UtcTime">
        /// Точное время случившегося события/тревоги.
        /// </param>
        /// <param name="MgiClipID">
        /// Ид. видеоклипа.
        /// </param>
        Task ShowHistoricalVideo(int AlarmID, int CameraID, DateTime? UtcTime = null, int MgiClipID = 0);

        /// <summary>
        /// Доступ к текущему объекту журнала событий.
        /// </summary>
        IEventReaderHelper EventReaderHelper { get; }

        /// <summary>
        /// СВойство проверки запроса на перезагрузку служб сервера.
        /// </summary>
        bool ServicesRestartCommandSent { get; set; }
        /// <summary>
        /// Свойство блокировки ServicesRestartCommandSent от асинхронного доступа.
        /// </summary>
        ReaderWriterLock ServicesRestartCommandSentLock { get; }

        /// <summary>
        /// Свойство доступа к экземпляру классу отображения progress bar.
        /// </summary>
        ILongTaskMonitorHelper LongTaskMonitorHelper { get; }

        ///  <summary>
        /// Метод обработки открытия формы сущности по ID-коду.
        ///  </summary>
        ///  <param name="objectType">
        /// Тип сущности.
        ///  </param>
        ///  <param name="ID">
        /// ID-код объекта.
        ///  </param>
        void OpenContextWindow(ObjectType objectType, int ID = 0);

        /// <summary>
        /// Флаг успещного восстановления БД.
        /// </summary>
        bool DatabaseRestored { get; set; }

        /// <summary>
        /// Доступ к менеджеру окон контрола с пунктом Докинг элемента управления.
        /// </summary>
        DockLayoutManager DockManager { get; }

        /// <summary>
        /// Доступ к объекту работы с кэшированными ресурсами.
        /// </summary>
        IResourceHelper ResourceHelper { get; }
    }
}
