/*
 * Declares an asynchronous fetch of the AssaAbloy schedule list as an observable collection; owner
 * may be null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy
{
    public interface ISchedules
    {
        Task<ObservableCollection<AssaAbloySchedule>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
