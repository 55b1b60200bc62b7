/*
 * Declares an asynchronous fetch of all tenants; despite the name Get, it returns an observable
 * collection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration
{
    public interface ITenants
    {
        Task<ObservableCollection<Tenant>> Get(UIElement? owner, ILongTask? LongTask = null);
    }
}
