/*
 * Declares an asynchronous fetch of the floor map list as an observable collection; here owner is
 * required, not nullable.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Maps
{
    public interface IFloorMaps
    {

        Task<ObservableCollection<FloorMap>> GetList(UIElement owner, ILongTask? LongTask = null);
    }
}
