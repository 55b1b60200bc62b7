/*
 * Declares one asynchronous call that returns the hubs as an observable collection, so bound views
 * see later additions and removals.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Source of the Lanlato hub list.
    /// </summary>
    public interface ILanlatoHubs
    {
        /// <summary>
        /// Owner may be null; LongTask defaults to null when no progress source is supplied.
        /// </summary>
        Task<ObservableCollection<LanlatoHub>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
