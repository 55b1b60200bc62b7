/*
 * Declares an asynchronous load of Car items into an observable collection, taking a UI owner
 * element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Cardholders;

public interface ICars
{
    Task<ObservableCollection<Car>> GetList(UIElement owner, ILongTask LongTask = null);
}
