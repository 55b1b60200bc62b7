/*
 * Declares an asynchronous load of HotCommandGroup items into an observable collection, given a UI
 * owner and optional ILongTask.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Common;

public interface IHotCommandGroups
{
    Task<ObservableCollection<HotCommandGroup>> GetList(UIElement owner, ILongTask LongTask = null);
}
