/*
 * Declares an asynchronous fetch of the holiday list as an observable collection; owner may be
 * null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.SystemAdministration
{
    public interface IHolidays
    {
        Task<ObservableCollection<Holiday>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
