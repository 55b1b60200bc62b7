/*
 * Declares an asynchronous fetch of the DCD RCD list as an observable collection; unlike its
 * sibling fetches, owner is non-nullable.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD
{
    public interface IRCDs
    {
        Task<ObservableCollection<DCDRcd>> GetList(UIElement owner, ILongTask? LongTask = null);
    }
}
