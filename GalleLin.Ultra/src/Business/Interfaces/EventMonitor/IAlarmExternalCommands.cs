/*
 * Declares an asynchronous Get of AlarmExternalCommandSettings view models as an observable
 * collection, taking a UI owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;

namespace GalleLin.Ultra.Business.Interfaces.EventMonitor;

public interface IAlarmExternalCommands
{
    Task<ObservableCollection<AlarmExternalCommandSettings>> Get(UIElement owner, ILongTask LongTask = null);
}
