/*
 * Declares an asynchronous fetch of the access level list as an observable collection; owner may
 * be null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{

    public interface IAccessLevels
    {
        Task<ObservableCollection<AccessLevel>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
