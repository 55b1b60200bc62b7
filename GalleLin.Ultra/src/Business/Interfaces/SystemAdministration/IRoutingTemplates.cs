/*
 * Declares an asynchronous fetch of the routing template list as an observable collection; owner
 * may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{

    public interface IRoutingTemplates
    {
        Task<ObservableCollection<RoutingTemplate>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
