/*
 * Declares an asynchronous fetch of Mercury readers; owner may be null and LongTask is optional.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Mercury;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury
{
    public interface IReaders
    {
        /// <summary>
        /// The return type is written in full so it resolves to the view-model reader under
        /// ViewModels.Mercury.
        /// </summary>
        Task<ObservableCollection<GalleLin.Ultra.ViewModels.Mercury.MercuryReader>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
