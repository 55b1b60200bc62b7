/*
 * Declares an asynchronous fetch of the DCD door list as an observable collection; owner may be
 * null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD
{
    public interface IDoors
    {
        Task<ObservableCollection<DCDDoor>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
