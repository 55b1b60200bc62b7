using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.ViewModels.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс доступа ко вспомогательным данным в представлениях типа оператора устройства.
    /// </summary>
    public interface IOperatorCommandHelper
    {
        #region Performance

        /// <summary>
        /// Метод загрузки контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Controllers(List<HardwareType> hardwareFilter, ICacheConsumer imageVerForm, ILongTask? progressBarControl, List<BaseHardwareClass> monitorGroupHardware);

        /// <summary>
        /// Метод загрузки дверей контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями дверей контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Doors(List<HardwareType> hardwareFilter, ICacheConsumer imageVerForm, ILongTask? progressBarControl, List<BaseHardwareClass> monitorGroupHardware);

        /// <summary>
        /// Метод загрузки лифтов контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями лифтов контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Elevators(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки считывателей контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями считывателей контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Readers(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки вводов контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями вводов контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Inputs(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки выводов контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями выводов контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Outputs(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки ключей-карточек в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями ключей-карточек.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Cardholders(CardholderFistLetter CurrentFirstLetter,
            List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки зон R/K контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями зон R/K контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Rcd(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки этажей контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями этажей контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Floors(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки кабин лифтов контроллеров в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями кабин лифтов контроллеров.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_ElevatorCars(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки привилегий в представление.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями привилегий.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Groups(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        #endregion Performance

        /// <summary>
        /// Метод загрузки данных оператива в представления.
        /// </summary>
        /// <param name="globalHardwareType">
        /// Глобальный тип оборудования, для которого нужно получить данные оператива.
        /// </param>
        /// <returns>
        /// Возвращает данные оператива.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClassOperatorCommand>> GetDevices(GlobalHardwareType globalHardwareType, ICacheConsumer window, ILongTask? LongTask);

        /// <summary>
        /// Метод загрузки DMP-устройств в представления.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями DMP-устройств.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_DMPDevices(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод загрузки Intecrom2N-устройств в представления.
        /// </summary>
        /// <returns>
        /// Возвращает подготовленную информацию с определенными полями Intecrom2N-устройств.
        /// </returns>
        Task<ObservableCollection<BaseHardwareClass>> Load_Intecrom2Ns(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask? LongTask, List<BaseHardwareClass> all);

        /// <summary>
        /// Метод возвращает список доспутных типов оборудования для данных пользователя.
        /// </summary>
        /// <returns>
        /// Возвращает список допустимых типов оборудования.
        /// </returns>
        List<HardwareType> GetAllowedHardwareTypes();      
    }
}
