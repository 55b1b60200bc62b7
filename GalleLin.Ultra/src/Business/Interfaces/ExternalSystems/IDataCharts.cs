/*
 * Declares an asynchronous fetch of the data chart list as an observable collection; owner may be
 * null and LongTask defaults to null.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.ExternalSystems
{
    public interface IDataCharts
    {
        Task<ObservableCollection<DataChart>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
