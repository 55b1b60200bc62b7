using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Reads the Lanlato configuration as a single object.
    /// </summary>
    public interface ILanlatoConfiguration
    {
        /// <summary>
        /// Returns one configuration, not a list; the owner may be null.
        /// </summary>
        Task<LanlatoConfiguration> Get(UIElement? owner, ILongTask? LongTask = null);
    }
}
