/*
 * Declares an asynchronous load of ExTaskType entries as an observable collection, given a UI
 * owner and optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Diagnostics;

public interface IExTasks
{
    Task<ObservableCollection<GalleLin.Common.ExTaskType>> GetList(UIElement owner, ILongTask LongTask = null);
}
