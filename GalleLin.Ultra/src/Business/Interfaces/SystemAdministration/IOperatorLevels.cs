/*
 * Declares an asynchronous fetch of the operator level list as an observable collection; owner may
 * be null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{

    public interface IOperatorLevels
    {
        Task<ObservableCollection<OperatorLevel>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
