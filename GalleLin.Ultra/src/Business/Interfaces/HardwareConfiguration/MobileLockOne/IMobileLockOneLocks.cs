/*
 * Declares an asynchronous fetch of the MobileLockOne lock list as an observable collection; owner
 * may be null, LongTask optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne
{
    public interface IMobileLockOneLocks
    {
        Task<ObservableCollection<MobileLockOneLock>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
