/*
 * Declares three asynchronous list fetches, each an observable collection with nullable owner and
 * optional LongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{

    public interface IAlarmEventDefinitions
    {
        /// <summary>
        /// Alarm event definitions themselves.
        /// </summary>
        Task<ObservableCollection<AlarmEventDefinition>> GetList(UIElement? owner, ILongTask? LongTask = null);

        /// <summary>
        /// Available alarm event types, a separate list from the definitions.
        /// </summary>
        Task<ObservableCollection<AlarmEventType>> GetEvents(UIElement? owner, ILongTask? LongTask = null);

        /// <summary>
        /// Alarms as base hardware objects, so entries of several device kinds share one
        /// collection.
        /// </summary>
        Task<ObservableCollection<BaseHardwareClass>> GetAlarms(UIElement? owner, ILongTask? LongTask = null);
  }
}
