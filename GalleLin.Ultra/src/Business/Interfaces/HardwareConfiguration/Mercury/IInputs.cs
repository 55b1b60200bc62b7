/*
 * Declares an asynchronous fetch of the Mercury input list as an observable collection; owner may
 * be null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury
{
    public interface IInputs
    {
        Task<ObservableCollection<MercuryInput>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
