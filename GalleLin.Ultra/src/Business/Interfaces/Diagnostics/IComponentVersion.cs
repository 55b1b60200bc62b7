/*
 * Declares an asynchronous load of ComponentVersion entries as an observable collection, given a
 * UI owner and optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Diagnostics;

public interface IComponentVersion
{
    Task<ObservableCollection<GalleLin.Common.ComponentVersion>> GetList(UIElement owner, ILongTask LongTask = null);
}
