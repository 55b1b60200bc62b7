/*
 * Declares an asynchronous load of CardholderField items into an observable collection, taking a
 * UI owner element and an optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Cardholders;

public interface ICardholderFields
{
    Task<ObservableCollection<CardholderField>> GetList(UIElement owner, ILongTask LongTask = null);
}
