/*
 * Declares an asynchronous fetch of the Intercom2N list as an observable collection; owner may be
 * null and LongTask defaults to null.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.ExternalSystems
{
    public interface IIntercom2Ns
    {
        Task<ObservableCollection<Intercom2N>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
