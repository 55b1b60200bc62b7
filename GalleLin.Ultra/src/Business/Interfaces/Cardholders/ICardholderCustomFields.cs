/*
 * Declares an asynchronous load of CardholderCustomField items as an observable collection, given
 * a UI owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Cardholders;

public interface ICardholderCustomFields
{
    Task<ObservableCollection<CardholderCustomField>> GetList(UIElement owner, ILongTask LongTask = null);
}
