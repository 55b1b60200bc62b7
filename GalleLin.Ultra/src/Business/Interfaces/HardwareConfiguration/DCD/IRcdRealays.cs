/*
 * Declares an asynchronous fetch of the DCD RCD relay list as an observable collection; owner may
 * be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD
{
    public interface IRcdRealays
    {
        Task<ObservableCollection<DCDRcdRelay>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
