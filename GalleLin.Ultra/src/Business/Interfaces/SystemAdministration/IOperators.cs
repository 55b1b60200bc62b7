/*
 * Declares an asynchronous fetch of the operator list as an observable collection; owner may be
 * null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{
    public interface IOperators
    {
        Task<ObservableCollection<Operator>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
