/*
 * Declares an asynchronous fetch of the AssaAbloy mag card field list as an observable collection;
 * owner may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy
{
    public interface IMagCardFields
    {
        Task<ObservableCollection<AssaAbloyMagCardField>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
