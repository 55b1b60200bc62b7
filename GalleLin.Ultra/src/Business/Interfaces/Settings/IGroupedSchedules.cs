/*
 * Declares an asynchronous fetch of the grouped schedule list as an observable collection; owner
 * may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Settings
{
    public interface IGroupedSchedules
    {
        Task<ObservableCollection<GroupedSchedule>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
