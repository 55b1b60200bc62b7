/*
 * Declares an asynchronous fetch of the active operator list as an observable collection; here
 * owner is required, not nullable.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Maps
{
    public interface IActiveOperators
    {
        Task<ObservableCollection<ActiveOperator>> GetList(UIElement owner, ILongTask? LongTask = null);
    }
}
