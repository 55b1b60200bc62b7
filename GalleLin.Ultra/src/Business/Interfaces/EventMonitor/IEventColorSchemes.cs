/*
 * Declares an asynchronous Get of EventGridColorViewModel items as an observable collection,
 * taking a UI owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Settings.EventColors;

namespace GalleLin.Ultra.Business.Interfaces.EventMonitor;

public interface IEventColorSchemes
{
    Task<ObservableCollection<EventGridColorViewModel>> Get(UIElement owner, ILongTask LongTask = null);
}
