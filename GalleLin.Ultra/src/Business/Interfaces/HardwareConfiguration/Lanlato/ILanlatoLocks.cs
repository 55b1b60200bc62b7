/*
 * Declares one asynchronous call that returns the locks as an observable collection, so bound
 * views see later additions and removals.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Source of the Lanlato lock list.
    /// </summary>
    public interface ILanlatoLocks
    {
        /// <summary>
        /// Owner may be null; LongTask defaults to null when no progress source is supplied.
        /// </summary>
        Task<ObservableCollection<LanlatoLock>> GetList(UIElement? owner, ILongTask? LongTask = null);
    }
}
