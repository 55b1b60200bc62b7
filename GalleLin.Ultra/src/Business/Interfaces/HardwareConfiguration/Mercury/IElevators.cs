/*
 * Declares an asynchronous fetch of the Mercury elevator list as an observable collection; owner
 * may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury
{
    public interface IElevators
    {
        Task<ObservableCollection<MercuryElevator>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
