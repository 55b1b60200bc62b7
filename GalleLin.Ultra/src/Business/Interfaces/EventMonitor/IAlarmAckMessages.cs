/*
 * Declares an asynchronous Get of AlarmAckMessage items as an observable collection, taking a UI
 * owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.EventMonitor;

public interface IAlarmAckMessages
{
    Task<ObservableCollection<AlarmAckMessage>> Get(UIElement owner, ILongTask LongTask = null);
}
