/*
 * Declares an asynchronous load of CctvCamera view models as an observable collection, taking a UI
 * owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.Business.Interfaces.ExternalSystems;

public interface ICctvCameras
{
    Task<ObservableCollection<CctvCamera>> GetList(UIElement owner, ILongTask LongTask = null);
}
