/*
 * Declares an asynchronous fetch of the cards view configuration list as an observable collection;
 * owner may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Settings
{
    public interface ICardsViewConfig
    {
        Task<ObservableCollection<CardsViewConfig>> GetList(UIElement? owner, ILongTask? LongTask = null);        
    }
}
